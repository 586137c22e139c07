using System;
using System.Linq;
using System.Xml.Linq;
using System.Web;

namespace Sylara.CodeHilighter.Engine
{
    /// <summary>
    /// A helper class to do neat and common tasks
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Pulls an XElements Attribute Value
        /// </summary>
        /// <param name="elem">An XElement file</param>
        /// <param name="parentNodeName">The node we are isolating</param>
        /// <param name="elementNodeName">The specific element inside the node</param>
        /// <param name="attributeName">The name of the attribute we are looking for in the XML</param>
        /// <param name="attributeValue">The value of the attribute given</param>
        /// <returns>The value of the first matching element</returns>
        public static string GetAttributeValueFromElement(XElement elem, string parentNodeName, string elementNodeName, string attributeName, string attributeValue)
        {
            // Yields the text of the first descendant whose name matches and that carries an
            // attribute with exactly this name and value. Returns null when nothing matches.
            return elem.Descendants(parentNodeName)
                       .Where(c => c.Name == elementNodeName && c.Attributes().Where(attr => attr.Name == attributeName && attr.Value == attributeValue).FirstOrDefault() != null)
                       .Select(c => c.Value)
                       .FirstOrDefault<string>();
        }

        /// <summary>
        /// Pulls an XElement using a given attribute as a key
        /// </summary>
        /// <param name="elem">An XElement file</param>
        /// <param name="parentNodeName">The node we are isolating</param>
        /// <param name="elementNodeName">The specific element inside the node</param>
        /// <param name="attributeName">The name of the attribute we are looking for in the XML</param>
        /// <param name="attributeValue">The value of the attribute given</param>
        /// <returns>The matching element</returns>
        public static XElement GetElemementByAttributeName(XElement elem, string parentNodeName, string elementNodeName, string attributeName, string attributeValue)
        {
            // SingleOrDefault returns null when nothing matches and throws
            // InvalidOperationException when more than one element matches. Callers need the
            // attribute value to be unique.
            return elem.Descendants(parentNodeName)
                       .Where(c => c.Name == elementNodeName && c.Attributes().Where(attr => attr.Name == attributeName && attr.Value == attributeValue).FirstOrDefault() != null)
                       .SingleOrDefault<XElement>();
        }

        #region Whitespace
        /// <summary>
        /// Encodes but keeps non-ending spaces
        /// </summary>
        /// <param name="text">The string you want to be encoded</param>
        /// <returns>String</returns>
        public static string WriteEncodedText(string text)
        {
            // Null input gives an empty string rather than an exception.
            if (text == null)
            {
                return string.Empty;
            }
            int length = text.Length;
            int position = 0;
            string str = string.Empty;
            while (position < length)
            {
                // Looks for the next non-breaking space (U+00A0) at or after position. Those
                // characters are written as the named entity and everything else is HTML-encoded.
                int index = text.IndexOf('\x00a0', position);
                if (index < 0)
                {
                    str += HttpUtility.HtmlEncode((position == 0) ? text : text.Substring(position, length - position));
                    position = length;
                }
                else
                {
                    if (index > position)
                    {
                        str += HttpUtility.HtmlEncode(text.Substring(position, index - position));
                    }
                    // Each non-breaking space adds its own entity, so two in a row give
                    // "&nbsp;&nbsp;".
                    str = str + "&nbsp;";
                    position = index + 1;
                }
            }
            return str;
        }
        #endregion Whitespace
    }
}
