using System;

namespace Sgml
{
    /// <summary>
    /// Kinds of attribute default in an SGML attribute declaration; member order fixes their
    /// numeric values.
    /// </summary>
    internal enum AttDefault
    {
        Implied, Fixed, Required, Default
    }

    internal enum AttDefType
    {
        String, Enumeration, Number, NumberList, Name, NameList, NmToken, NmTokenList, Notation, Entity, EntityList
    }
}
