/*
 * Filters HTML character by character against an allow list of ElementPair entries, emitting only
 * allowed tags and attributes and passing other text through. Parse runs a state machine kept in
 * fields: '<' starts buffering a start tag, '/' right after '<' turns it into an end tag,
 * whitespace opens attribute buffering, and '>' completes the tag after AppendAttribute and
 * RenderAttributes fold the kept attributes back in. Completed start tags that are neither void
 * nor self-closing go on a stack of open names whether they were emitted or not, and matching end
 * tags pop it. The stack also decides content stripping, and all buffers persist between Parse
 * calls on one instance.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace Daltevo 
{

	/// <summary>
	/// Strips HTML code of unapproved tags. Along with being
	/// an HTML Stripper, it also does Finite State Machine processing..
	/// </summary>
    public class HtmlStripper
    {
        /// <summary>
        /// Set while an end tag is being buffered in endTag; while this flag or
        /// appendToStartElement is set, characters are held back rather than emitted.
        /// </summary>
        private bool appendToEndElement;
        /// <summary>
        /// Set while text that began with '&lt;' is being buffered in startTag.
        /// </summary>
        private bool appendToStartElement;
        /// <summary>
        /// Trimmed attributes of the current start tag that passed the allow-list and script
        /// checks, waiting for RenderAttributes to merge them into startTag.
        /// </summary>
        private List<string> attributes;
        /// <summary>
        /// Set by the first whitespace after the tag name and cleared when the last attribute is
        /// finished at '&gt;'; while it is set, characters go to attribute instead of startTag.
        /// </summary>
        private bool beginAttribute;
        /// <summary>
        /// Allow list: each entry gives a start-tag text, an exact end tag and the attribute names
        /// permitted on that element.
        /// </summary>
        private List<ElementPair> elements;
        /// <summary>
        /// Marks the current attribute as complete; AppendAttribute acts only while it is set and
        /// then clears it.
        /// </summary>
        private bool endAttribute;
        private StripMode modeValue;
        /// <summary>
        /// Stack of "&lt;name&gt;" strings for completed start tags, emitted or not; the last item
        /// is the innermost open element.
        /// </summary>
        private List<string> openElementsHierarchy;
        /// <summary>
        /// True while text is dropped because the innermost open element is not allowed and Mode is
        /// TagAndContent.
        /// </summary>
        private bool stripContentNode;

        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlStripper"/> class.
        /// </summary>
        /// <param name="mode">The mode.</param>
        public HtmlStripper(StripMode mode)
            : this(new List<ElementPair>(), mode)
        {
        }

        /// <summary>
        /// Text of the attribute being collected, including its leading whitespace, until
        /// AppendAttribute takes it.
        /// </summary>
        private string attribute = string.Empty;
        private string endTag = string.Empty;
        /// <summary>
        /// Previous character, so that '/' can tell whether it directly follows '&lt;'; it survives
        /// between Parse calls.
        /// </summary>
        private string lastChar = string.Empty;
        private string startTag = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlStripper"/> class.
        /// </summary>
        /// <param name="elems">The elems.</param>
        /// <param name="mode">The mode.</param>
        public HtmlStripper(List<ElementPair> elems, StripMode mode)
        {
            // The list is kept by reference, so later changes the caller makes to it change what
            // is allowed. With the one-argument constructor the list is empty, and every start and
            // end tag is stripped.
            this.elements = elems;
            this.modeValue = mode;
        }

        /// <summary>
        /// Gets the mode.
        /// </summary>
        /// <value>The mode.</value>
        public StripMode Mode
        {
            get { return this.modeValue; }
        }

        /// <summary>
        /// Parses the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public string Parse(char[] input)
        {
            // The working lists are created on first use and are never cleared here, so open
            // elements and pending attributes carry over from one call to the next.
            if (this.openElementsHierarchy == null)
            {
                this.openElementsHierarchy = new List<string>();
            }

            if (this.attributes == null)
            {
                this.attributes = new List<string>();
            }

            StringBuilder sb = new StringBuilder();
            for (int index = 0; index < input.Length; index++)
            {
                // Set when this character completed a tag, so the closing '>' is not emitted a
                // second time as text.
                bool renderedTag = false;
                char c = input[index];
                string current = c.ToString();
                switch (current)
                {
                    case "<":
                        // A first '<' begins a new start-tag buffer and abandons any end tag that
                        // was being collected, which is never emitted.
                        if (!this.appendToStartElement)
                        {
                            this.startTag = current;
                            this.appendToStartElement = true;
                            this.appendToEndElement = false;
                        }
                        else if (!this.appendToEndElement)
                        {
                            // A '<' that arrives while a start tag is still open drops the
                            // buffered start-tag text, which is never emitted, and collects the
                            // new text into endTag.
                            this.endTag = current;
                            this.appendToEndElement = true;
                            this.appendToStartElement = false;
                        }

                        break;
                    case ">":
                        if (this.appendToStartElement)
                        {
                            // An attribute still being read at '>' is closed with position End,
                            // which also clears beginAttribute for the next tag.
                            if (this.beginAttribute)
                            {
                                this.endAttribute = true;
                                this.AppendAttribute(AttributePosition.End);
                            }

                            // Kept attributes are merged in before '>' is added, so "<a" with the
                            // kept list [href="x"] becomes <a href="x">.
                            this.RenderAttributes();
                            this.startTag += current;
                            // A self-closing tag clears the end-tag flag; it and a void element
                            // such as "<br>" are not pushed onto the open-element list below.
                            if (this.startTag.IndexOf("/>") != -1)
                            {
                                this.appendToEndElement = false;
                            }

                            this.appendToStartElement = false;

                            // Allowed start tags are emitted whole, while disallowed ones are
                            // dropped but are still tracked below.
                            bool isParent = this.IsAllowedStartElement(this.startTag);
                            if (isParent)
                            {
                                sb.Append(this.startTag);
                            }

                            // The name is pushed as "<name>" even when the tag was not emitted, so
                            // that end-tag matching and content stripping can see disallowed
                            // elements.
                            string parent = string.Format("<{0}>", ParseElementName(this.startTag));
                            if (this.startTag.IndexOf("/>") == -1 && !HtmlFormatter.IsVoidElement(ParseElementName(this.startTag)))
                            {
                                this.openElementsHierarchy.Add(parent);
                            }
                            renderedTag = true;
                        }
                        else if (this.appendToEndElement)
                        {
                            // A completed end tag is emitted only if it exactly matches an allowed
                            // EndTag and also names the innermost open element.
                            this.endTag += current;
                            this.appendToEndElement = false;

                            bool isEndParent = this.IsAllowedEndElement(this.endTag);
                            // An end tag that does not name the innermost open element is dropped
                            // and leaves the stack unchanged; for example, "</b>" is dropped while
                            // "<i>" is on top.
                            if (this.ClosingElementMatchesStartTag(this.endTag))
                            {
                                if (isEndParent)
                                {
                                    sb.Append(this.endTag);
                                }

                                if (this.openElementsHierarchy.Count > 0)
                                {
                                    this.openElementsHierarchy.RemoveAt(this.openElementsHierarchy.Count - 1);
                                }
                            }

                            renderedTag = true;
                        }

                        break;
                    case "/":
                        // A '/' directly after '<' turns the start-tag buffer into an end tag:
                        // endTag takes "<", and the append below makes it "</".
                        if (this.lastChar == "<" && this.appendToStartElement)
                        {
                            this.appendToStartElement = false;
                            this.appendToEndElement = true;
                            this.endTag = this.startTag;
                        }

                        if (this.appendToEndElement)
                        {
                            this.endTag += current;
                        }
                        else if (this.appendToStartElement && this.beginAttribute && this.attribute.Trim().Length > 0 && index + 1 < input.Length && input[index + 1] != '>')
                        {
                            // Inside a non-empty attribute, a '/' that is not followed by '>'
                            // belongs to the value, as in a path. When '/' is the last character
                            // of the input, the next-character check fails and the following
                            // branch runs instead.
                            this.attribute += current;
                        }
                        else if (this.appendToStartElement)
                        {
                            // A "/" elsewhere in a start tag flushes the kept attributes and is appended
                            // after a space, e.g. "<br" becomes "<br /".
                            this.RenderAttributes();
                            this.startTag += string.Format(" {0}", current);
                        }

                        break;
                    default:
                        if (this.appendToStartElement)
                        {
                            // Markup that begins with "<!", such as a comment or doctype, stops
                            // being a tag at its third character. "<!" is emitted, and the rest,
                            // including its '>', passes through as ordinary text.
                            if (this.IsNotNewElementStart(this.startTag))
                            {
                                // it was not a start tag
                                this.appendToStartElement = false;
                                sb.Append(this.startTag);
                            }
                            else
                            {
                                // The first whitespace starts an attribute and each later
                                // whitespace outside a double-quoted value ends the current one.
                                if (!this.beginAttribute && this.CharIsWhiteSpace(c))
                                {
                                    this.beginAttribute = true;
                                }
                                else if (this.beginAttribute && this.CharIsWhiteSpace(c) && this.attribute.Split('"').Length % 2 == 1)
                                {
                                    // The quote test counts '"' characters. For ' title="a b' the
                                    // split gives 2 parts, so the space stays in the value; after
                                    // the closing quote it gives 3 parts, and the attribute ends.
                                    this.endAttribute = true;
                                }

                                // The whitespace that ends an attribute is appended to it and
                                // trimmed away later, so it never reaches the output.
                                if (this.beginAttribute)
                                {
                                    this.attribute += current;
                                }
                                else
                                {
                                    this.startTag += current;
                                }

                                // This call is made on every character but acts only when
                                // endAttribute was just set. Position Begin keeps beginAttribute
                                // on, so the next attribute starts at once.
                                this.AppendAttribute(AttributePosition.Begin);
                            }
                        }
                        else if (this.appendToEndElement)
                        {
                            this.endTag += current;
                        }

                        // The strip decision follows the innermost open element and is recomputed
                        // only on ordinary characters; '<', '>' and '/' reuse the last value.
                        if (this.openElementsHierarchy.Count > 0)
                        {
                            string currentparent = this.openElementsHierarchy[this.openElementsHierarchy.Count - 1];
                            // For example, in TagAndContent mode with script not allowed,
                            // "<script>x</script>" pushes "<script>" and drops 'x', and the end
                            // tag pops the entry without being emitted. In any other mode the 'x'
                            // is kept.
                            if (!this.IsAllowedStartElement(currentparent) && this.Mode == StripMode.TagAndContent)
                            {
                                this.stripContentNode = true;
                            }
                            else
                            {
                                this.stripContentNode = false;
                            }
                        }
                        else
                        {
                            this.stripContentNode = false;
                        }

                        break;
                }

                // only render other characters
                if (!this.appendToStartElement && !this.appendToEndElement && !renderedTag && !this.stripContentNode)
                {
                    sb.Append(c);
                }

                lastChar = current;
            }

            return sb.ToString();
        }

        private void AppendAttribute(AttributePosition position)
        {
            // Only attributes whose names are allowed for the current start tag, and whose values
            // are no script address, are kept; every finished attribute clears the buffer.
            if (this.endAttribute)
            {
                // The name check uses startTag as buffered so far, for example "<a", against the
                // allow list.
                string attributeName = this.ParseAttributeName(this.attribute);
                if (this.IsAllowedAttribute(this.startTag, attributeName) && !IsScriptAddress(this.attribute))
                {
                    this.attributes.Add(this.attribute.Trim());
                }

                this.attribute = string.Empty;

                // Only the final attribute at '>' ends attribute mode; attributes ended by
                // whitespace leave it on.
                if (position == AttributePosition.End)
                {
                    this.beginAttribute = false;
                }

                this.endAttribute = false;
            }
        }

        /// <summary>
        /// True when the attribute's value is a javascript: or vbscript: address, also when written
        /// with character references, quotes or whitespace, which a browser reads past.
        /// </summary>
        private static bool IsScriptAddress(string attribute)
        {
            // An attribute without '=' carries no value and is never treated as a script address.
            int equals = attribute.IndexOf('=');
            if (equals == -1)
            {
                return false;
            }

            // The value after the first '=' is decoded, and then every character at or below space
            // and every quote is removed. For example, ' JavaScript:x' in single quotes reduces to
            // "JavaScript:x", which matches when case is ignored.
            string value = System.Net.WebUtility.HtmlDecode(attribute.Substring(equals + 1));
            value = new string(value.Where(ch => ch > ' ' && ch != '"' && ch != '\'').ToArray());
            return value.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase) || value.StartsWith("vbscript:", StringComparison.OrdinalIgnoreCase);
        }

        private bool CharIsWhiteSpace(char c)
        {
            return char.IsWhiteSpace(c);
        }

        /// <summary>
        /// Determines whether [has matching element] [the specified match].
        /// </summary>
        /// <param name="match">The match.</param>
        /// <returns>
        /// 	<c>true</c> if [has matching element] [the specified match]; otherwise, <c>false</c>.
        /// </returns>
        private bool ClosingElementMatchesStartTag(string match)
        {
            // An empty end tag or an empty stack means there is nothing to close.
            if (string.IsNullOrEmpty(match))
            {
                return false;
            }

            if (this.openElementsHierarchy.Count == 0)
            {
                return false;
            }

            // Only the innermost open element is compared, by name and ignoring case, so "</A>"
            // closes "<a>", but no end tag can close an outer element while an inner one is still
            // open.
            string start = this.openElementsHierarchy[this.openElementsHierarchy.Count - 1];
            string matchParent = this.ParseElementName(match);
            string startParent = this.ParseElementName(start);
            if (matchParent.Equals(startParent, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        private bool IsAllowedAttribute(string startTag, string attributeName)
        {
            if (string.IsNullOrEmpty(startTag) || string.IsNullOrEmpty(attributeName))
            {
                return false;
            }

            // An entry applies when its StartTag begins with the buffered tag text, for example
            // "<a" against "<a>"; the attribute name must then equal one of that entry's names,
            // ignoring case.
            foreach (ElementPair item in this.elements)
            {
                if (item.StartTag.StartsWith(startTag, StringComparison.OrdinalIgnoreCase))
                {
                    foreach (string name in item.Attributes)
                    {
                        if (name.Equals(attributeName, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private bool IsAllowedEndElement(string match)
        {
            if (string.IsNullOrEmpty(match))
            {
                return false;
            }

            foreach (ElementPair item in this.elements)
            {
                // End tags are compared whole and ignoring case, so "</B>" matches an entry
                // "</b>", but "</b >" does not.
                if (item.EndTag.Equals(match, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsAllowedStartElement(string match)
        {
            if (string.IsNullOrEmpty(match))
            {
                return false;
            }

            // Text from the first space onwards is cut off, so <a href="x"> is tested as "<a";
            // stack entries such as "<a>" have no space and are tested whole.
            if (match.IndexOf(' ') != -1)
            {
                match = match.Split(' ')[0];
            }

            foreach (ElementPair item in this.elements)
            {
                if (item.StartTag.StartsWith(match, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsNotNewElementStart(string tag)
        {
            if (tag.StartsWith("<!"))
            {
                return true;
            }

            return false;
        }

        private string ParseAttributeName(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // Split always returns at least one piece, and the first piece, trimmed, is the name:
            // ' href="x"' gives "href", and ' disabled' gives "disabled".
            string[] atts = value.Split('=');
            return (atts[0] ?? string.Empty).Trim();
        }

        /// <summary>
        /// Parses the name of the element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>element name</returns>
        private string ParseElementName(string element)
        {
            string elementName = string.Empty;

            // tagStart is the width of the opening "</" or "<" that comes before the name.
            int tagStart = 2;
            int nameStart = element.IndexOf("</");
            if (nameStart == -1)
            {
                tagStart = 1;
                nameStart = element.IndexOf("<");
            }

            if (nameStart != -1)
            {
                // The name ends at the first space, or at '>' when there is no space: <a href="x">
                // gives "a", "</a>" gives "a", and "<br/>" gives "br/". Without either character
                // the name stays empty.
                int nameEnd = element.IndexOf(" ");

                // the element has no attributes (e.g: id="id", class="class", etc)
                if (nameEnd == -1)
                {
                    nameEnd = element.IndexOf(">");
                }

                if (nameEnd != -1)
                {
                    nameStart += tagStart;
                    elementName = element.Substring(nameStart, nameEnd - nameStart);
                }
            }

            return elementName;
        }

        private void RenderAttributes()
        {
            if (this.attributes.Count > 0)
            {
                // Kept attributes are joined with single spaces after the trimmed tag text, and
                // the list is then cleared so that they are not added to a later tag.
                this.startTag = string.Format("{0} {1}", this.startTag.Trim(), string.Join(" ", this.attributes.ToArray()));
                this.attributes.Clear();
            }
        }
    }
}
