using System;
using System.Collections.Generic;

namespace Sgml
{
    /// <summary>
    /// An element declared in the DTD, with its content model and its attribute list.
    /// </summary>
    internal class ElementDecl
    {
        public string Name;
        public ContentModel ContentModel;
        public Dictionary<string, AttDef> AttList = new Dictionary<string, AttDef>(StringComparer.OrdinalIgnoreCase);

        public ElementDecl(string name, ContentModel contentModel)
        {
            Name = name;
            ContentModel = contentModel;
        }

        /// <summary>
        /// Returns null when the DTD declares no such attribute for this element.
        /// </summary>
        public AttDef FindAttribute(string name)
        {
            AttDef attDef;
            AttList.TryGetValue(name, out attDef);
            return attDef;
        }
    }
}
