using System;

namespace Sgml
{
    /// <summary>
    /// How SgmlReader folds element and attribute names: None keeps them as written.
    /// </summary>
    public enum CaseFolding
    {
        None, ToLower
    }
}
