/*
 * Reformats HTML one character at a time in Parse, a state machine whose fields carry the partly
 * read start tag, end tag and attribute from one character to the next. Each finished start tag is
 * rebuilt from its attribute list, written after a newline and indentation, and pushed as "<name>"
 * onto openElementsHierarchy; a matching end tag pops it. That stack drives indentation, the
 * no-formatting checks and the choice of which script is gathered. Text inside ignored elements is
 * copied unchanged, and between other tags line breaks and tabs are dropped. No field is reset
 * between calls, so a second Parse continues from the state the first one left.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Text;

namespace Daltevo
{
    /// <summary>
    /// Parses the incoming HTML and formats the markup using indentation and
    /// compiles Javascript blocks to a single location in the mark.
    /// </summary>
    public class HtmlFormatter
    {
        /// <summary>
        /// True while the characters of an inline script body are diverted into scriptBlocks
        /// instead of output.
        /// </summary>
        private bool addToScriptBlock = false;
        /// <summary>
        /// True while the characters of an end tag are collected into endTag; Parse sets at most
        /// one of this flag and the next at a time.
        /// </summary>
        private bool appendToEndElement = false;
        /// <summary>
        /// True while the characters of a start tag are collected into startTag.
        /// </summary>
        private bool appendToStartElement = false;
        /// <summary>
        /// These overloads chain to the full constructor; a null argument leaves the field default
        /// in place, and concatenation defaults to on.
        /// </summary>
        public HtmlFormatter() : this(null, null, true, null, null) { }
        public HtmlFormatter(string tab, List<string> elementsToIgnore) : this(tab, elementsToIgnore, true, null, null) { }
        public HtmlFormatter(string tab, List<string> elementsToIgnore, bool concatScriptBlocks, List<string> scriptIgnoreList) : this(tab, elementsToIgnore, concatScriptBlocks, scriptIgnoreList, null) { }
        public HtmlFormatter(string tab, bool concatScriptBlocks) : this(tab, null, concatScriptBlocks, null, null) { }
        public HtmlFormatter(List<string> elementsToIgnore) : this(null, elementsToIgnore, true, null, null) { }

        /// <summary>
        /// Initializes a new instance of the HtmlFormatter class.
        /// </summary>
        /// <param name="tab">The character(s) to use as white space.</param>
        public HtmlFormatter(string tab, List<string> elementsToIgnore, bool concatScriptBlocks, List<string> scriptIgnoreList, List<string> noFormattingList)
        {
            // The script id and no-formatting lists are kept by reference, so the caller's later
            // changes are seen; elementsToIgnore is copied instead.
            this.scriptIdIgnoreMarkerValue = scriptIgnoreList;
            this.concatScriptBlockValue = concatScriptBlocks;
            this.noFormattingListValue = noFormattingList;
            
            // A null or empty tab keeps the tab character, and a null ignore list keeps style,
            // script, pre and code.
            if (!string.IsNullOrEmpty(tab)) this.tabSpace = tab;
            if (elementsToIgnore != null) this.ignoreElements = new List<string>(elementsToIgnore);
        }

        /// <summary>
        /// Attribute text read since the last whitespace boundary; AppendAttribute moves it into
        /// attributes.
        /// </summary>
        private string attribute = string.Empty;
        /// <summary>
        /// Set by the first whitespace inside a start tag; from then on the tag's characters go to
        /// attribute rather than startTag.
        /// </summary>
        private bool beginAttribute = false;
        private bool concatScriptBlockValue = true;
        /// <summary>
        /// Set by a later whitespace or by the tag's closing '&gt;', telling AppendAttribute to
        /// store the current attribute.
        /// </summary>
        private bool endAttribute = false;
        private string endTag = string.Empty;
        private List<string> ignoreElements = new List<string>(new string[] { "style", "script", "pre", "code" });
        /// <summary>
        /// True between the start and end tag of an ignored element; while set, content is copied
        /// unchanged and no newline or indent is written before tags.
        /// </summary>
        private bool ignore = false;
        /// <summary>
        /// Nesting depth used by RenderTabs: raised after each start tag that is not self-closing
        /// and lowered when an end tag is read.
        /// </summary>
        private int indent;
        /// <summary>
        /// In OuterHTML all whitespace between tags is dropped; in InnerHTML only form-feed,
        /// newline, carriage-return and tab characters are.
        /// </summary>
        private CharacterLocation location = CharacterLocation.OuterHTML;
        /// <summary>
        /// The previous character, used to recognise "&lt;/".
        /// </summary>
        private string lastChar = string.Empty;
        /// <summary>
        /// Cleared when a script start tag stays in place because of its id, so that the matching
        /// end tag is written in place as well; set again once it is.
        /// </summary>
        private bool moveScriptBlock = true;
        private List<string> noFormattingListValue;
        /// <summary>
        /// Stack of open elements stored as "&lt;name&gt;", innermost last.
        /// </summary>
        private List<string> openElementsHierarchy;
        private bool removeFormattingAndSpacesValue = false;
        /// <summary>
        /// Inline script bodies gathered from the whole document, written as one script element
        /// before the end of body.
        /// </summary>
        private StringBuilder scriptBlocks = new StringBuilder();
        private List<string> scriptIdIgnoreMarkerValue;
        /// <summary>
        /// Script tags with a src attribute, each stored with a closing script tag appended.
        /// </summary>
        private List<string> scriptInclude = new List<string>();
        /// <summary>
        /// Set while finishing a tag that contains "/&gt;" or names a void element, so the tag is
        /// neither pushed nor indented.
        /// </summary>
        private bool selfClosingTag = false;
        private string startTag = string.Empty;
        private string tabSpace = "\t";

        /// <summary>
        /// Gets a value indicating whether to concat all scriptblocks into one
        /// section at the end of the document.
        /// </summary>
        public bool ConcatScriptBlocks
        {
            get { return this.concatScriptBlockValue; }
        }

        /// <summary>
        /// Entries are prefix-compared with the "&lt;name&gt;" strings on the stack, so an entry
        /// such as "&lt;span&gt;" stops newlines and indentation for tags directly inside a span.
        /// </summary>
        public List<string> NoFormattingList
        {
            get
            {
                if (noFormattingListValue == null)
                    noFormattingListValue = new List<string>();

                return noFormattingListValue;
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether indenting and endline characters
        ///  are applied to the parsed html.
        /// </summary>
        public bool RemoveFormattingAndSpaces
        {
            get { return this.removeFormattingAndSpacesValue; }
            set { this.removeFormattingAndSpacesValue = value; }
        }
        #region ScriptIdIgnoreMarker
        /// <summary>
        /// Ids whose script elements stay where they are instead of being moved; matching is done
        /// by AllowFormatScriptBlock.
        /// </summary>
        public List<string> ScriptIdIgnoreMarker
        {
            get
            {
                if (scriptIdIgnoreMarkerValue == null)
                    scriptIdIgnoreMarkerValue = new List<string>();

                return scriptIdIgnoreMarkerValue;
            }
        }
        #endregion

        private bool IgnoreLastOpeningTag
        {
            get
            {
                if (openElementsHierarchy.Count == 0) return false;

                string current = openElementsHierarchy[openElementsHierarchy.Count - 1];
                return IgnoreElement(current);
            }
        }

        /// <summary>
        /// Renders the ouput based on the constructor values.
        /// </summary>
        /// <returns>
        /// Returns a formatted html string.
        /// </returns>
        /// <param name="input">
        /// The content to format.
        /// </param>
        public string Parse(char[] input)
        {
            // These are created here because no constructor sets them.
            if (openElementsHierarchy == null)
                openElementsHierarchy = new List<string>();

            if (attributes == null)
                attributes = new List<string>();

            StringBuilder output = new StringBuilder();
            int start = 0;

            for (int i = start; i < input.Length; i++)
            {
                bool charProcessed = false;
                char c = input[i];
                string match = c.ToString();

                switch (match)
                {
                    case "<":

                        // A '<' while a start tag is still being read means the earlier '<' did
                        // not open a tag, as with "<y" in "<y<z": the text read so far, with any
                        // attributes, is written to output as it is.
                        if (appendToStartElement)
                        {
                            if (beginAttribute)
                            {
                                endAttribute = true;
                                AppendAttribute(AttributePosition.End);
                            }

                            RenderAttributes();

                            output.Append(startTag);
                            appendToStartElement = false;
                        }

                        // Every '<' begins a start tag; it becomes an end tag only if '/' follows.
                        if (!appendToStartElement)
                        {
                            startTag = match;
                            appendToStartElement = true;
                            appendToEndElement = false;
                        }
                        else if (!appendToEndElement)
                        {
                            endTag = match;
                            appendToEndElement = true;
                            appendToStartElement = false;
                        }

                        break;

                    case ">":

                        if (appendToStartElement)
                        {
                            if (beginAttribute)
                            {
                                endAttribute = true;
                                AppendAttribute(AttributePosition.End);
                            }

                            RenderAttributes();
                            startTag += match;

                            // if the element is self closing then we don't need to
                            // look for the closing tag
                            if (startTag.IndexOf("/>") != -1 || IsVoidElement(ParseElementName(startTag)))
                            {
                                appendToEndElement = false;
                                selfClosingTag = true;
                            }

                            appendToStartElement = false;
                            // FormatStartTag runs before the new element is pushed, so it judges
                            // the tag by its parent.
                            bool allowedStart = IsAllowedStartElement(startTag);
                            bool finalStart = FormatStartTag();

                            if (allowedStart)
                            {
                                // A script tag taken by AppendScriptBlock is not written here.
                                if (!AppendScriptBlock(startTag))
                                {
                                    if (!ignore)
                                    {
                                        if (finalStart)
                                            RenderFormatting(ref output);
                                    }

                                    output.Append(startTag);
                                }

                                // The flag is set after the tag itself is formatted, so the tag
                                // gets its newline and indent but its content does not; it is set
                                // for taken script tags too.
                                if (!ignore && IgnoreElement(startTag))
                                    ignore = true;
                            }

                            // Only the bare name is stacked, so "<div class="a">" is pushed as
                            // "<div>".
                            string currentElement = string.Format("<{0}>", ParseElementName(startTag));

                            if (!selfClosingTag)
                                openElementsHierarchy.Add(currentElement);

                            // After any start tag, spaces between tags are kept.
                            location = CharacterLocation.InnerHTML;

                            if (!selfClosingTag)
                                indent++;

                            charProcessed = true;
                            selfClosingTag = false;
                        }
                        else if (appendToEndElement)
                        {
                            endTag += match;
                            appendToEndElement = false;

                            // this needs to be here so that processing instructions are rendering out properly
                            if (openElementsHierarchy.Count > 0)
                                indent--;

                            // Because indent was lowered above, an end tag lines up with its start
                            // tag: <div> at depth 0 raises indent to 1 and </div> renders at depth
                            // 0.
                            bool allowedEnd = IsAllowedEndElement(endTag);
                            bool finalEnd = FormatEndTag();

                            // Only an end tag naming the innermost open element pops the stack;
                            // any other end tag is treated as stray and leaves the stack as it is.
                            if (ClosingElementMatchesStartTag(endTag))
                            {
                                if (allowedEnd)
                                {
                                    if (!AppendScriptBlock(endTag))
                                    {
                                        // On </body>, the gathered includes and inline script are
                                        // written before the end tag, at the body's indentation.
                                        AppendAllScriptBeforeBodyEnd(endTag, ref output);

                                        if (!ignore)
                                        {
                                            if (finalEnd)
                                                RenderFormatting(ref output);
                                        }

                                        output.Append(endTag);
                                        addToScriptBlock = false;
                                    }
                                    else
                                    {
                                        // A matched script end tag taken by AppendScriptBlock
                                        // stops gathering, and the tag is dropped unless its
                                        // script was kept in place by id.
                                        if (IsScriptEndTag(endTag))
                                        {
                                            addToScriptBlock = false; // switch it off

                                            if (!moveScriptBlock)
                                            {
                                                if (!ignore)
                                                    RenderFormatting(ref output);

                                                output.Append(endTag);
                                                moveScriptBlock = true;
                                            }
                                        }
                                    }
                                }

                                if (openElementsHierarchy.Count > 0)
                                    openElementsHierarchy.RemoveAt(openElementsHierarchy.Count - 1);
                                else
                                    location = CharacterLocation.OuterHTML;
                            }
                            else
                            {
                                if (allowedEnd)
                                {
                                    if (addToScriptBlock)
                                    {
                                        // let the javascript render ( which could be a </table> in a 
                                        // document.write ) as normal and ignore any indenting
                                        scriptBlocks.Append(endTag);
                                        // The break leaves the switch, so the ignore reset and the
                                        // per-character handling below are skipped for this tag.
                                        charProcessed = true;
                                        break;
                                    }

                                    string currentElement = string.Format("<{0}>", ParseElementName(endTag));

                                    if (!AppendScriptBlock(endTag))
                                    {
                                        // The decrement and increment around the write render a
                                        // stray end tag one level further out than the current
                                        // depth.
                                        indent--;

                                        if (!ignore)
                                        {
                                            if (finalEnd)
                                                RenderFormatting(ref output);
                                        }

                                        output.Append(endTag);

                                        indent++;
                                    }

                                    // This is the only place location returns to OuterHTML.
                                    location = CharacterLocation.OuterHTML;
                                }
                            }

                            // reset since we have all the content from this tag already
                            if (ignore && IgnoreElement(endTag))
                                ignore = false;

                            charProcessed = true;
                        }

                        break;

                    case "/":

                        // A '/' right after '<' turns the tag being read into an end tag, carrying
                        // over the "<" already read.
                        if (lastChar == "<" && appendToStartElement)
                        {
                            appendToStartElement = false;
                            appendToEndElement = true;
                            endTag = startTag;
                        }

                        if (appendToEndElement)
                        {
                            endTag += match;
                        }
                        else if (appendToStartElement && !(ignore))
                        {
                            if (endAttribute)
                            {
                                RenderAttributes();
                                startTag += string.Format(" {0}", match);
                            }
                            else
                            {
                                // A '/' inside an attribute, as in a URL, stays in the attribute
                                // text; before any whitespace it joins the tag name, as in
                                // "<br/>".
                                if (beginAttribute)
                                    attribute += match;
                                else
                                    startTag += match;

                                AppendAttribute(AttributePosition.Begin);
                            }
                        }

                        break;

                    default:

                        if (appendToStartElement)
                        {
                            // A tag starting "<!", such as a doctype or comment, is not parsed:
                            // "<!" is written and the rest passes as plain text. Inside an ignored
                            // element, '<' followed by anything but '/' is written the same way,
                            // so nested markup there is copied as is.
                            if (IsNotNewElementStart(startTag) || (startTag == "<" || startTag == "</") && ignore)
                            {
                                appendToStartElement = false;

                                if (!addToScriptBlock)
                                    output.Append(startTag);
                                else
                                    scriptBlocks.Append(startTag);

                                // Switching to InnerHTML keeps the spaces inside the declaration,
                                // which now arrive as text, instead of dropping them as outer
                                // whitespace.
                                if (startTag == "<!")
                                    location = CharacterLocation.InnerHTML;
                            }
                            else
                            {
                                // The first whitespace starts attribute mode and each later one
                                // ends the current attribute. For <a href="x" class="y">, href="x"
                                // is stored at the space and class="y" at '>', and
                                // RenderAttributes joins them back into <a href="x" class="y">.
                                if (!beginAttribute && CharIsWhiteSpace(c))
                                    beginAttribute = true;
                                else if (beginAttribute && CharIsWhiteSpace(c))
                                    endAttribute = true;

                                if (beginAttribute)
                                    attribute += match;
                                else
                                    startTag += match;

                                // Begin keeps attribute mode on, so the rest of the tag goes on
                                // being split.
                                AppendAttribute(AttributePosition.Begin);
                            }
                        }
                        else if (appendToEndElement)
                        {
                            endTag += match;
                        }

                        break;
                }

                // Characters outside any tag: script text goes to scriptBlocks, ignored content is
                // copied, and otherwise whitespace is trimmed according to location.
                if (!appendToStartElement && !appendToEndElement && !charProcessed)
                {
                    // add the parsed character
                    if (addToScriptBlock)
                    {
                        scriptBlocks.Append(c);
                    }
                    else if (ignore)
                    {
                        output.Append(c);
                    }
                    else
                    {
                        // look for the start/end tags at the left most colum
                        if (location == CharacterLocation.OuterHTML && !CharIsWhiteSpace(c))
                        {
                            output.Append(c);
                        }
                        else if (location == CharacterLocation.InnerHTML && !IsFormattingChar(c))
                        {
                            output.Append(c);
                        }
                    }
                }

                // Stored last so that the '/' case can see the character before it.
                lastChar = match;
            }

            return output.ToString();
        }

        /// <summary>
        /// Returns false when the tag contains id="marker" for any listed marker, compared
        /// case-insensitively; only the double-quoted form matches. With markers ["keep"],
        /// &lt;script id="keep"&gt; stays in place and &lt;script id='keep'&gt; does not.
        /// </summary>
        private bool AllowFormatScriptBlock(string tag)
        {
            if (this.ScriptIdIgnoreMarker.Count == 0)
                return true;

            foreach (string id in this.ScriptIdIgnoreMarker)
            {
                string ignore = string.Format("id=\"{0}\"", id);

                if (tag.IndexOf(ignore, StringComparison.OrdinalIgnoreCase) != -1)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Only an exact, case-insensitive "&lt;/body&gt;" starts this; the includes are written
        /// first, one per line, then one script element holding every gathered inline body in
        /// document order.
        /// </summary>
        private void AppendAllScriptBeforeBodyEnd(string tag, ref StringBuilder output)
        {
            if (tag.Equals("</body>", StringComparison.OrdinalIgnoreCase))
            {
                if (scriptInclude.Count > 0)
                {
                    RenderFormatting(ref output);
                    output.Append(string.Join("\n", scriptInclude.ToArray()));
                }

                if (scriptBlocks.Length > 0)
                {
                    RenderFormatting(ref output);
                    output.Append("<script type=\"text/javascript\">");
                    output.Append(scriptBlocks.ToString());
                    RenderTabs(ref output);
                    output.Append("</script>");
                }
            }
        }

        private List<string> attributes;
        /// <summary>
        /// Does nothing until endAttribute is set; then it stores the trimmed attribute and clears
        /// the buffer. Only the End position, used when the tag closes, also leaves attribute mode.
        /// </summary>
        private void AppendAttribute(AttributePosition position)
        {
            if (endAttribute)
            {
                string attributeName = ParseAttributeName(attribute);

                // IsAllowedAttribute accepts every name, so each attribute read is kept.
                if (IsAllowedAttribute(startTag, attributeName))
                    attributes.Add(attribute.Trim());

                attribute = string.Empty;

                if (position == AttributePosition.End)
                    beginAttribute = false;

                endAttribute = false;
            }
        }

        /// <summary>
        /// Returns true when the tag was taken by script concatenation and must not be written in
        /// place. End tags pass the same check but never contain "src=", so a closing
        /// &lt;/script&gt; only turns on gathering. Only scripts inside an html or body element
        /// are taken, since only its &lt;/body&gt; writes them out; a fragment keeps its scripts.
        /// </summary>
        private bool AppendScriptBlock(string tag)
        {
            if (!this.ConcatScriptBlocks)
                return false;

            if (IsScriptIncludeOrBlock(tag) && openElementsHierarchy.Exists(e => e.Equals("<html>", StringComparison.OrdinalIgnoreCase) || e.Equals("<body>", StringComparison.OrdinalIgnoreCase)))
            {
                if (!this.AllowFormatScriptBlock(tag))
                {
                    this.moveScriptBlock = false;
                    return false;
                }

                // A src attribute makes the tag an include stored with its own closing tag;
                // otherwise the body that follows is gathered.
                if (tag.IndexOf("src=", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    scriptInclude.Add(string.Format("{0}</script>", tag));
                }
                else
                {
                    addToScriptBlock = true;
                }

                return true;
            }

            return false;
        }

        private bool CharIsWhiteSpace(char c)
        {
            return char.IsWhiteSpace(c);
        }

        /// <summary>
        /// Compares bare names case-insensitively, so &lt;/DIV&gt; closes &lt;div&gt;; it returns
        /// false when the stack is empty.
        /// </summary>
        private bool ClosingElementMatchesStartTag(string match)
        {
            if (string.IsNullOrEmpty(match) || openElementsHierarchy.Count == 0) return false;

            string current = openElementsHierarchy[openElementsHierarchy.Count - 1];

            string matchTag = ParseElementName(match);
            string currentTag = ParseElementName(current);

            if (matchTag.Equals(currentTag, StringComparison.OrdinalIgnoreCase))
                return true;

            return false;
        }

        /// <summary>
        /// Checks the second entry from the top because the element being closed is still on the
        /// stack, so its parent decides. With stack [&lt;div&gt;, &lt;span&gt;, &lt;b&gt;] and list
        /// [&lt;span&gt;], closing &lt;/b&gt; compares "&lt;/span&gt;" with "&lt;/span&gt;" and
        /// gets no newline.
        /// </summary>
        private bool FormatEndTag()
        {
            if(openElementsHierarchy.Count > 1 && NoFormattingList.Count > 0)
            {
                string previous = openElementsHierarchy[openElementsHierarchy.Count - 2];
                previous = string.Format("</{0}", previous.Substring(1));

                foreach(string item in NoFormattingList)
                {
                    string ignore = string.Format("</{0}", item.Substring(1));

                    if(previous.StartsWith(ignore, StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The top entry here is the parent of the tag being finished; a tag directly inside a
        /// listed element gets no newline or indent.
        /// </summary>
        private bool FormatStartTag()
        {
            if(openElementsHierarchy.Count > 0 && NoFormattingList.Count > 0)
            {
                string current = openElementsHierarchy[openElementsHierarchy.Count - 1];

                foreach(string item in NoFormattingList)
                {
                    if(current.StartsWith(item, StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void HasSkipMarker(string tag)
        {
        }

        /// <summary>
        /// Matches the bare element name case-insensitively against ignoreElements, so both
        /// "&lt;PRE&gt;" and "&lt;/pre&gt;" count.
        /// </summary>
        private bool IgnoreElement(string tag)
        {
            string elementName = ParseElementName(tag);

            foreach (string element in ignoreElements)
            {
                if (element.Equals(elementName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }

        private bool IsAllowedAttribute(string startTag, string attributeName)
        {
            return true;
        }

        private bool IsAllowedEndElement(string match)
        {
            return true;
        }

        private bool IsAllowedStartElement(string match)
        {
            return true;
        }

        /// <summary>
        /// A space is not in the set, so spaces between tags inside an element are kept.
        /// </summary>
        private bool IsFormattingChar(char match)
        {
            char[] formattingChars = { '\f', '\n', '\r', '\t' };

            foreach (char c in formattingChars)
            {
                if (c.CompareTo(match) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Takes a bare name, so "&lt;br&gt;" without a slash is still treated as self-closing
        /// through this list.
        /// </summary>
        internal static bool IsVoidElement(string elementName)
        {
            string[] voidElements = { "area", "base", "br", "col", "embed", "hr", "img", "input", "link", "meta", "param", "source", "track", "wbr" };

            foreach (string element in voidElements)
            {
                if (element.Equals(elementName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }

        private bool IsNotNewElementStart(string tag)
        {
            if (tag.StartsWith("<!")) return true;

            return false;
        }

        private bool IsScriptBlock(string tag)
        {
            if (tag.StartsWith("<script", StringComparison.OrdinalIgnoreCase) && tag.IndexOf("src=", StringComparison.OrdinalIgnoreCase) != -1)
                return true;

            return false;
        }

        private bool IsScriptEndTag(string tag)
        {
            return tag.StartsWith("</script", StringComparison.OrdinalIgnoreCase);
        }

        private bool IsScriptInclude(string tag)
        {
            if (tag.StartsWith("<script", StringComparison.OrdinalIgnoreCase) && tag.IndexOf("src=", StringComparison.OrdinalIgnoreCase) == -1)
                return true;

            return false;
        }

        private bool IsScriptIncludeOrBlock(string tag)
        {
            return tag.StartsWith("<script", StringComparison.OrdinalIgnoreCase) || tag.StartsWith("</script", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the trimmed text before the first '='; an attribute with no '=' returns itself
        /// trimmed.
        /// </summary>
        private string ParseAttributeName(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;

            string[] parts = value.Split(new char[] { '=' });
            string attribute = (parts[0] == null ? string.Empty : parts[0]);

            return attribute.Trim();
        }

        /// <summary>
        /// Skips "&lt;/" or "&lt;" and stops at the first space, or at '&gt;' when there is none:
        /// "&lt;div class="a"&gt;" gives "div", "&lt;/p&gt;" gives "p" and "&lt;br/&gt;" gives
        /// "br/". Returns an empty string when no '&lt;' or no end position is found.
        /// </summary>
        private string ParseElementName(string element)
        {
            string name = string.Empty;

            int temp2len = 2;
            int outerStartPos = element.IndexOf("</");

            if (outerStartPos == -1)
            {
                temp2len = 1;
                outerStartPos = element.IndexOf("<");
            }

            if (outerStartPos != -1)
            {
                int outerEndPos = element.IndexOf(" ");

                if (outerEndPos == -1)
                    outerEndPos = element.IndexOf(">");

                if (outerEndPos != -1)
                {
                    outerStartPos += temp2len;
                    name = element.Substring(outerStartPos, outerEndPos - outerStartPos);
                }
            }

            return name;
        }

        /// <summary>
        /// Rebuilds startTag as the trimmed tag text followed by the kept attributes separated by
        /// single spaces, then clears the list for the next tag; with no attributes the tag is left
        /// as read.
        /// </summary>
        private void RenderAttributes()
        {
            if (attributes.Count > 0)
            {
                startTag = string.Format("{0} {1}", startTag.Trim(), string.Join(" ", attributes.ToArray()));
                attributes.Clear();
            }
        }

        /// <summary>
        /// With RemoveFormattingAndSpaces set, nothing is written, not even tabs; otherwise a
        /// newline is written, then indent copies of tabSpace.
        /// </summary>
        private void RenderFormatting(ref StringBuilder output)
        {
            if (this.RemoveFormattingAndSpaces)
                return;
            else
                output.Append("\n");

            RenderTabs(ref output);
        }

        /// <summary>
        /// Also called on its own to indent the closing tag of the gathered script.
        /// </summary>
        private void RenderTabs(ref StringBuilder output)
        {
            for (int i = 0; i < indent; i++)
                output.Append(tabSpace);
        }
    }
}
