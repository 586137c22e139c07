/*
 * Holds a start tag, an end tag and a list of attribute strings as one serializable value. Both
 * tags start as empty strings and the attribute list is created on first read, so none of them
 * reads as null unless a tag is set to null.
 */
using System;
using System.Collections.Generic;

namespace Daltevo
{
    [Serializable]
    public class ElementPair
    {
        private List<string> attributesValue;
        public List<string> Attributes
        {
            get
            {
                if (attributesValue == null)
                    attributesValue = new List<string>();

                return attributesValue;
            }
        }

        private string endTagValue = string.Empty;
        public string EndTag
        {
            get { return this.endTagValue; }
            set { this.endTagValue = value; }
        }

        private string startTagValue = string.Empty;
        public string StartTag
        {
            get { return this.startTagValue; }
            set { this.startTagValue = value; }
        }
    }
}
