using System;
using System.Collections.Generic;

namespace Sgml
{
    /// <summary>
    /// What an element may contain, as declared in the DTD: EMPTY, ANY, or a model group, which is
    /// kept as the set of element names it mentions. Order and occurrence are not checked.
    /// </summary>
    internal class ContentModel
    {
        public bool Empty;
        public bool Any;
        public HashSet<string> Members = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public bool CanContain(string name)
        {
            return Any || Members.Contains(name);
        }
    }
}
