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

    /// <summary>
    /// One attribute declared for an element in the DTD (ElementDecl keeps them by name).
    /// Default is the literal after #FIXED or the plain default value, and null for #IMPLIED and
    /// #REQUIRED.
    /// </summary>
    internal class AttDef
    {
        public string Default;

        public AttDef(string defaultValue)
        {
            Default = defaultValue;
        }
    }
}
