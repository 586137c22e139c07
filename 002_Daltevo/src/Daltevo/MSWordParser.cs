using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;

namespace Daltevo
{

    /// <summary>
    /// Parser that encapsulates logic to remove MS-Word specific 
    /// styles during the copy and paste process from word into a 
    /// HTML rich text editor.
    /// </summary>
    public class MSWordParser
    {

        #region Fields (13)

        private const string msoClass = "class=Mso";
        private const string msoStyleAttribute = "mso-";
        private const string xmlEndTagFormat = "</{0}:";
        private const string xmlNameSpace = "<?xml:namespace";
        private const string xmlStartTagFormat = "<{0}:";
        private Dictionary<string, string> _attributesToReplace;
        private Dictionary<string, string> _elementsToReplace;
        private StringWriter _errorLogValue;
        private Dictionary<string, StripMode> _fullElementsToStrip;
        private List<string> _msoClassNames;
        private string[] cssProperties;
        private List<string> css2Attributes = new List<string>();
        private Dictionary<string, string> styleClasses;
        private List<string> xmlPrefixList = new List<string>();
        private bool _removeLangAttribute = true;

        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the MSWordParser class. 
        /// </summary>
        public MSWordParser()
            : this(null, null)
        { }

        public MSWordParser(Dictionary<string, string> attributes, Dictionary<string, string> elements, bool removeLangAttribute)
            : this(attributes, elements)
        {
            _removeLangAttribute = removeLangAttribute;
            if (!removeLangAttribute)
            {
                AttributesToReplace.Remove("lang");
                FullElementsToStrip.Remove("span style=\"mso-ansi-language:");
                FullElementsToStrip.Remove("span style=\"\" lang=");
                FullElementsToStrip.Remove("span lang=");
            }
        }

        /// <summary>
        /// Initializes a new instance of the MSWordParser class. 
        /// </summary>
        /// <param name="attributes">Attributes that need to be replaced with css equivalents</param>
        /// <param name="elements">Element tags that need to be replaced with semantic ones.</param>
        public MSWordParser(Dictionary<string, string> attributes, Dictionary<string, string> elements)
        {

            // Supplied dictionaries are used as they are, not copied. The defaults below are added
            // to them, and Dictionary.Add throws if one already holds a default key.
            if (attributes != null)
            {
                _attributesToReplace = attributes;
            }
            if (elements != null)
            {
                _elementsToReplace = elements;
            }

            // Get the allowed css properties
            FillCSSAttributes();
            // Add attributes that need to replaced with css style equivalents
            // Add empty string to cause the attribute tag to be removed entirely
            AttributesToReplace.Add("face", "font-family");
            AttributesToReplace.Add("color", "color");
            AttributesToReplace.Add("size", "font-size");
            AttributesToReplace.Add("v:shapes", string.Empty);
            AttributesToReplace.Add("height", "height");
            AttributesToReplace.Add("width", "width");
            AttributesToReplace.Add("hspace", string.Empty);
            AttributesToReplace.Add("vspace", string.Empty);
            AttributesToReplace.Add("class", string.Empty);
            if (RemoveLangAttribute)
            {
                AttributesToReplace.Add("lang", string.Empty);
            }

            // Add semantic tags to replace that have no purpose in html
            ElementsToReplace.Add(xmlNameSpace, string.Empty);
            ElementsToReplace.Add("<meta", string.Empty);
            ElementsToReplace.Add("<font", "<span");
            ElementsToReplace.Add("</font>", "</span>");

            // Add full element and content to remove.
            // (these cannot be handled by the html dtd, so we remove them here to reduce bloat.)
            FullElementsToStrip.Add("w:", StripMode.TagAndContent);
            FullElementsToStrip.Add("o:", StripMode.TagAndContent);
            FullElementsToStrip.Add("v:", StripMode.TagAndContent);
            FullElementsToStrip.Add("x:", StripMode.TagAndContent);
            FullElementsToStrip.Add("p:", StripMode.TagAndContent);
            FullElementsToStrip.Add("style", StripMode.TagAndContent);
            FullElementsToStrip.Add("meta", StripMode.TagAndContent);
            FullElementsToStrip.Add("link", StripMode.TagAndContent);
            FullElementsToStrip.Add("<!--[if !mso", StripMode.TagAndContent);
            FullElementsToStrip.Add("<!--[if gte mso", StripMode.TagAndContent);
            FullElementsToStrip.Add("<!--[if gte vml", StripMode.TagAndContent);

            if (RemoveLangAttribute)
            {
                // TagOnly removes the span's opening and closing tags but keeps the text inside.
                FullElementsToStrip.Add("span style=\"mso-ansi-language:", StripMode.TagOnly);
                FullElementsToStrip.Add("span style=\"\" lang=", StripMode.TagOnly);
                FullElementsToStrip.Add("span lang=", StripMode.TagOnly);
            }

            FullElementsToStrip.Add("span style=\"mso-spacerun:", StripMode.TagOnly);

            // Add MsoClassNames
            MsoClassNames.Add("MsoNormal");
            MsoClassNames.Add("MsoTable");
            MsoClassNames.Add("MsoChp");
            MsoClassNames.Add("MsoPap");
            MsoClassNames.Add("WordSection1");
            MsoClassNames.Add("Heading1Char");

        }

        #endregion Constructors

        #region Properties (6)

        /// <summary>
        /// Gets a collection of elements to replace.
        /// </summary>
        public Dictionary<string, string> ElementsToReplace
        {
            get
            {
                if (_elementsToReplace == null)
                {
                    _elementsToReplace = new Dictionary<string, string>();
                }
                return _elementsToReplace;
            }
        }


        /// <summary>
        /// Gets or sets the error log which records the elements that were modified.
        /// </summary>
        public StringWriter ErrorLog
        {
            // The log is created when first needed and keeps growing across Cleanup calls unless
            // it is replaced.
            get
            {
                if (_errorLogValue == null)
                {
                    _errorLogValue = new StringWriter();
                }

                return _errorLogValue;
            }
            set
            {
                _errorLogValue = value;
            }
        }

        /// <summary>
        /// Gets or sets a collection of elements that shouldn't be in 
        /// the body in a valid html document.
        /// </summary>
        public Dictionary<string, StripMode> FullElementsToStrip
        {
            get
            {
                if (_fullElementsToStrip == null)
                {
                    _fullElementsToStrip = new Dictionary<string, StripMode>();
                }
                return _fullElementsToStrip;
            }
            set
            {
                _fullElementsToStrip = value;
            }
        }

        public List<string> MsoClassNames
        {
            get
            {
                if (_msoClassNames == null)
                {
                    _msoClassNames = new List<string>();
                }
                return _msoClassNames;
            }
            set
            {
                _msoClassNames = value;
            }
        }

        public bool RemoveLangAttribute
        {
            get { return _removeLangAttribute; }
        }

        internal Dictionary<string, string> AttributesToReplace
        {
            get
            {
                if (_attributesToReplace == null)
                {
                    _attributesToReplace = new Dictionary<string, string>();
                }
                return _attributesToReplace;
            }
        }


        #endregion Properties

        #region Methods (22)

        #region Public Methods (3)

        /// <summary>
        /// Cleans up the document of CSS, and word specific content and elements that are not required in HTML.
        /// </summary>
        /// <param name="text">Ms-Word copied content that contains the bloat that needs to be removed.</param>
        /// <returns>Cleaned up content.</returns>
        public string Cleanup(string text)
        {
            // This is the tricky part. We're adding and removing elements whilst also 
            // parsing it. here we use a System.Text.StringBuilder to 
            // store the clean content. If we encounter an element that needs to be replaced
            // we do so during the parse read process.
            System.Text.StringBuilder html = new System.Text.StringBuilder();
            List<string> closingBrackets = new List<string>();
            List<string> openingBrackets = new List<string>();
            List<string> elementsToJoin = new List<string>();

            string tag = string.Empty;
            string closingTag = string.Empty;
            bool isOpeningTag = false;
            bool isClosingTag = false;
            bool isOutputted = false;
            string previousCharacter = string.Empty;

            // Remove <style> element blocks and other entire elements.
            text = StripFullElement(text);
            // The !vml markers must go before StripIEConditionalStatements runs. Otherwise their
            // "<!--[endif]-->" could be taken as the end of an earlier "<!--[if gte mso" block and
            // end it too soon.
            text = RemoveConditionalNotVMLTag(text);
            text = StripIEConditionalStatements(text);


            // Loop through as characters so no file size and string length limits
            // are reached.
            foreach (char character in text.ToCharArray())
            {
                string characterValue = character.ToString();
                switch (characterValue)
                {
                    case "<":
                        if (!isOpeningTag)
                        {
                            tag = characterValue;
                            isOpeningTag = true;
                            isClosingTag = false;
                        }
                        else if (!isClosingTag)
                        {
                            closingTag = characterValue;
                            isClosingTag = true;
                            isOpeningTag = false;
                        }
                        break;
                    case ">":
                        if (isOpeningTag)
                        {
                            tag = tag + characterValue;
                            if (tag.IndexOf('/') != -1)
                            {
                                // check if the opening tag is a self closer
                                isClosingTag = false;
                            }
                            isOpeningTag = false;
                            // The namespace prefix must be registered before IsXmlElement runs
                            // below. Then "<?xml:namespace prefix = o ...>" leads to every later
                            // "<o:" and "</o:" tag being dropped.
                            ParseXmlNamespace(tag);
                            // The deprecated-attribute rewrite runs before the style filter. CSS
                            // it produces, such as font-family or padding, is still checked
                            // against the allowed property list, and any value containing "mso-"
                            // is removed.
                            tag = FixDeprecatedAttributes(tag);
                            tag = RemoveMSWordSpecificStyleAttributes(tag);
                            tag = RemoveMsoClass(tag);

                            // Substitute tags with semantic equivalents or replacements.
                            bool substituted = SubstituteMatchingElement(tag, out tag);
                            bool removedXmlTag = false;
                            if (!substituted)
                            {
                                // Remove xml element = xml namespace element will be removed 
                                // as <x: prefix: these are not valid/w3c complaint html/css
                                removedXmlTag = IsXmlElement(tag, TagType.opening);
                            }

                            if (!removedXmlTag)
                            {
                                html.Append(tag);
                            }

                            // Flag inclusion of substituted or XML stripped element to the output
                            isOutputted = true;
                        }
                        else if (isClosingTag)
                        {
                            closingTag = closingTag + characterValue;
                            isClosingTag = false;

                            // Substitute tags with semantic equivalents or replacements.
                            bool substituted = SubstituteMatchingElement(closingTag, out closingTag);
                            bool removedXmlTag = false;
                            if (!substituted)
                            {
                                // Remove xml element = xml namespace element will be removed 
                                // as <x: prefix: these are not valid/w3c complaint html/css
                                removedXmlTag = IsXmlElement(closingTag, TagType.closing);
                            }

                            if (!removedXmlTag)
                            {
                                html.Append(closingTag);
                            }

                            // Flag inclusion of substituted or XML stripped element to the output
                            isOutputted = true;
                        }
                        break;
                    case "/":
                        // A '/' straight after '<' turns the tag being read into a closing tag.
                        // closingTag starts as "<" and the '/' is added below, so "</p" builds up
                        // in closingTag rather than tag.
                        if (previousCharacter == "<" && (isOpeningTag || isClosingTag))
                        {
                            // Closing tag detected
                            if (isOpeningTag)
                            {
                                isOpeningTag = false;
                                isClosingTag = true;
                                closingTag = tag;
                            }
                        }
                        if (isClosingTag)
                        {
                            closingTag = closingTag + characterValue;
                        }
                        else if (isOpeningTag)
                        {
                            tag = tag + characterValue;
                        }
                        break;
                    default:
                        if (isOpeningTag)
                        {
                            tag = tag + characterValue;
                        }
                        else if (isClosingTag)
                        {
                            closingTag = closingTag + characterValue;
                        }
                        break;
                }

                // Only characters outside a tag are copied directly. Tag characters reach the
                // output only through the finished tag string above.
                if (!isOpeningTag && !isClosingTag && !isOutputted)
                {
                    html.Append(characterValue);
                }
                // The flag applies to the current character only and is cleared before the next
                // one.
                isOutputted = false;
                previousCharacter = characterValue;
            }

            return html.ToString();
        }

        /// <summary>
        /// Removes full specific MS-Word elements such as style blocks, and all xml elements.
        /// </summary>
        /// <param name="html">Cleaned up html content.</param>
        /// <returns>cleaner content output.</returns>
        public string StripFullElement(string html)
        {
            // Each key is matched as "<" plus the key, ignoring case. For example, "w:" matches
            // "<w:Sdt", and "style" matches "<style" and also "<styleX". The inner loop repeats
            // until no occurrence of that key is left.
            foreach (KeyValuePair<string, StripMode> removalElement in FullElementsToStrip)
            {
                string key = removalElement.Key;
                StripMode stripMode = removalElement.Value;
                int startIndex = -1;
                do
                {
                    string containsMatch = string.Format("<{0}", key);
                    startIndex = html.IndexOf(containsMatch, StringComparison.OrdinalIgnoreCase);
                    if (startIndex != -1)
                    {
                        // Cater for self closing elements <x/>
                        int closingTagIndex = html.IndexOf("/>", startIndex);
                        if (closingTagIndex != -1)
                        {
                            closingTagIndex += "/>".Length;
                        }
                        // Ensure this isn't another element altogether
                        // since then the "/>" would indicate the match as the slef closed element
                        // eg stripping out <x:Foo />Some content <x:Bar><x:Sup /> would result in...
                        int nextElementIndex = html.IndexOf("<", startIndex + 1);
                        string endingTag = key;
                        string endingTagFullMatch = string.Empty;
                        // For an element that is not self-closing, the end is the '>' of the first
                        // matching "</name", ignoring case. If there is no such end tag, only the
                        // opening tag up to its '>' is taken.
                        if (closingTagIndex == -1 || closingTagIndex > nextElementIndex)
                        {
                            // Remove attributes and fetch root element name.
                            int indexOfSpace = key.IndexOf(' ');
                            if (indexOfSpace != -1)
                            {
                                endingTag = key.Substring(0, indexOfSpace);
                            }
                            endingTagFullMatch = string.Format("</{0}", endingTag);
                            closingTagIndex = html.IndexOf(endingTagFullMatch, startIndex, StringComparison.OrdinalIgnoreCase);
                            if (closingTagIndex == -1)
                            {
                                closingTagIndex = html.IndexOf(">", startIndex);
                            }
                            else
                            {
                                closingTagIndex = html.IndexOf(">", closingTagIndex);
                            }
                            closingTagIndex += ">".Length;
                        }
                        int indexOfOpeningTagClosingBracket = html.IndexOf(">", startIndex);
                        if (closingTagIndex != -1)
                        {
                            // Check if a namespaced element is nested within it, if so strip it out.
                            nextElementIndex = html.IndexOf("<", startIndex + 1);
                            int characterCountOfFullElement = -1;
                            // If another '<' comes before the opening tag's own '>', only the text
                            // up to that '<' is removed. The nested tag is then found on a later
                            // pass.
                            if (indexOfOpeningTagClosingBracket < nextElementIndex || (nextElementIndex == -1))
                            {
                                characterCountOfFullElement = closingTagIndex - startIndex;
                            }
                            else if (nextElementIndex != -1)
                            {
                                characterCountOfFullElement = nextElementIndex - startIndex;
                            }
                            // A zero or negative length would remove nothing and find the same
                            // match again, so the loop for this key stops.
                            if (characterCountOfFullElement <= 0)
                            {
                                break;
                            }
                            string match = string.Empty;
                            // TagAndContent removes the whole span from the opening tag to the end
                            // of the closing tag. TagOnly removes the opening tag and the first
                            // "</name" plus one character after it, and keeps the content between
                            // them.
                            if (stripMode == StripMode.TagAndContent)
                            {
                                match = html.Substring(startIndex, characterCountOfFullElement);
                                html = html.Remove(startIndex, characterCountOfFullElement);
                            }
                            else
                            {
                                match = html.Substring(startIndex, indexOfOpeningTagClosingBracket - startIndex + ">".Length);
                                html = html.Remove(startIndex, indexOfOpeningTagClosingBracket - startIndex + ">".Length);
                                // The search starts at startIndex again because the opening tag
                                // has just been removed. The offsets after it have shifted left.
                                closingTagIndex = html.IndexOf(endingTagFullMatch, startIndex);
                                match += endingTagFullMatch;
                                if (closingTagIndex > -1)
                                {
                                    html = html.Remove(closingTagIndex, endingTagFullMatch.Length + ">".Length);
                                }
                            }
                            // Remove all styles blocks, and parse classnames for inlined content
                            if (match.IndexOf("<style", StringComparison.OrdinalIgnoreCase) != -1 &&
                                match.IndexOf("</style", StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                ParseClassNames(ref html, match);
                            }
                            ErrorLog.WriteLine(string.Format("### Element not allowed inside an html document body. Removing {0}.", match));
                        }
                    }
                } while (startIndex != -1);
            }
            return html;
        }

        /// <summary>
        /// Strip out full element including ms word conditional statements e.g. &lt;!--[if gte mso 9]&gt; &lt;! [if gte mso 9]&gt;.
        /// </summary>
        /// <param name="html">clean html content.</param>
        /// <returns>Clean with less bloat.</returns>
        public string StripIEConditionalStatements(string html)
        {
            foreach (KeyValuePair<string, StripMode> removalElement in FullElementsToStrip)
            {
                string key = removalElement.Key;
                StripMode stripMode = removalElement.Value;
                // Only keys beginning with "<!--[if" are handled here. Element keys are left to
                // StripFullElement.
                if (key.IndexOf("<!--[if", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    // Remove all conditional statements except for vml
                    int cdataMatchStart = -1;
                    do
                    {
                        cdataMatchStart = html.IndexOf(key, StringComparison.OrdinalIgnoreCase);
                        if (cdataMatchStart != -1)
                        {
                            int cdataMatchEnd = "<![endif]-->".Length;
                            // A block ends at whichever endif form comes first, "<![endif]-->" or
                            // "<!--[endif]-->". The length used for removal is the length of that
                            // chosen form.
                            int cdataMatchEndIndex = html.IndexOf("<![endif]-->", cdataMatchStart, StringComparison.OrdinalIgnoreCase);
                            int cdataMatchEndIndex2 = html.IndexOf("<!--[endif]-->", cdataMatchStart, StringComparison.OrdinalIgnoreCase);
                            if (cdataMatchEndIndex2 != -1)
                            {
                                if ((cdataMatchEndIndex > cdataMatchEndIndex2) || (cdataMatchEndIndex == -1))
                                {
                                    cdataMatchEndIndex = cdataMatchEndIndex2;
                                    cdataMatchEnd = "<!--[endif]-->".Length;
                                }
                            }
                            if (cdataMatchEndIndex != -1)
                            {
                                int characterCountOfFullMatch = cdataMatchEndIndex + cdataMatchEnd - cdataMatchStart;
                                if (characterCountOfFullMatch <= 0)
                                {
                                    break;
                                }
                                string match = html.Substring(cdataMatchStart, characterCountOfFullMatch);
                                ErrorLog.WriteLine(string.Format("### Found ms-word specific conditional statements embedded in the body typically used for containing styles by ms-word generated HTML. Removing {0} since style containment in the body is not allowed.", match));
                                // Replace removes every identical copy of the matched block
                                // anywhere in the text, not just this occurrence.
                                html = html.Replace(match, string.Empty);
                            }
                            else
                            {
                                // Incomplete match or no match proceed to remove up until the first closing tag '>'.
                                cdataMatchEndIndex = html.IndexOf(">", cdataMatchStart + key.Length) + 1;
                                int nextOpeningTag = html.IndexOf("<", cdataMatchStart + key.Length);
                                if (cdataMatchEndIndex == 0 || (nextOpeningTag != -1 && cdataMatchEndIndex > nextOpeningTag))
                                {
                                    cdataMatchEndIndex = nextOpeningTag;
                                }
                                if (cdataMatchEndIndex == -1)
                                {
                                    cdataMatchEndIndex = html.Length;
                                }
                                html = html.Remove(cdataMatchStart, cdataMatchEndIndex - cdataMatchStart);
                            }
                        }
                    } while (cdataMatchStart != -1);
                }
            }
            return html;
        }

        #endregion Public Methods

        #region Private Methods (19)

        /// <summary>
        /// Gets the allowed css style properties.
        /// </summary>
        private void FillCSSAttributes()
        {
            cssProperties = GetCssPropertiesCSV().Split(',');
        }


        /// <summary>
        /// Fixes deprecated attributes in the specified element by replacing them with css style equivalents, where allowed.
        /// </summary>
        /// <param name="htmlElement">HTML open or closing tag with deprecated (Non standards Compliant) attribute that need to replaced with CSS equivalents.</param>
        /// <returns>HTML element with standards compliant attributes, and css styles instead of presentational html 4.0 deprecated attributes.</returns>
        private string FixDeprecatedAttributes(string htmlElement)
        {

            // Quoted values are URL-encoded first so that spaces inside them do not split
            // attributes. For example, face="Times New Roman" becomes face="Times+New+Roman". The
            // UrlDecode on return turns them back.
            string text = HtmlDecodeQuotedAttributeValue(htmlElement);

            // After the split, each piece is one name=value pair. The value is split again at '='
            // below.
            string[] attributes = text.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            bool isEmptyStyleAttribute;
            string styleAttribute = GetStyleAttributeAndValue(attributes, out isEmptyStyleAttribute);
            string decodedStyleAttribute = HttpUtility.UrlDecode(styleAttribute);
            StringBuilder css = new StringBuilder(decodedStyleAttribute);
            string cssErrorMessage = "### Found deprecated attribute in document: {0}, replacing with standards compliant html/css";
            bool hasReplacements = false;
            for (int i = 0; i < attributes.Length; i++)
            {
                string[] nameValue = attributes[i].Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

                // Pieces with no '=' or with an empty value, such as a bare tag name, are skipped.
                if (nameValue.Length > 1)
                {
                    foreach (KeyValuePair<string, string> attribute in AttributesToReplace)
                    {
                        if (nameValue[0].Equals(attribute.Key, StringComparison.OrdinalIgnoreCase))
                        {
                            if (!hasReplacements)
                            {
                                hasReplacements = true;
                            }
                            // Build css and output error
                            string name = nameValue[0].ToLower();

                            // The last attribute in the tag still carries the closing '>'. For
                            // example, size="3"> becomes size="3" here.
                            nameValue[1] = nameValue.Length > 1 && nameValue[1].IndexOf(">") != -1 ? nameValue[1].Substring(0, nameValue[1].Length - 1) : nameValue[1];
                            string value = nameValue.Length > 1 ? GetDataBetweenQuotes(nameValue[1].ToLower()) : string.Empty;
                            // replacementError is the exact attribute text, with its leading
                            // space, that is cut from the tag when the attribute is converted.
                            string replacementError = string.Format(" {0}={1}", name, nameValue[1]);
                            value = GetDataBetweenQuotes(value);

                            // When the tag already has style content that does not end in ';', a
                            // ';' is added before the new properties.
                            if (!isEmptyStyleAttribute && !decodedStyleAttribute.EndsWith(";"))
                            {
                                css.Append(";");
                            }
                            bool modified = false;
                            switch (name)
                            {
                                case "color":
                                    modified = true;
                                    css.AppendFormat("{0}:{1};", attribute.Value, value);
                                    break;
                                case "size":
                                    modified = true;
                                    // Only sizes "1" to "7" map to a keyword. Any other value
                                    // gives "font-size:;".
                                    css.AppendFormat("{0}:{1};", attribute.Value, GetCssSize(value));
                                    break;
                                case "face":
                                    modified = true;
                                    css.AppendFormat(string.Format("{0}:{1};", attribute.Value, value));
                                    break;
                                case "v:shapes":
                                    modified = true;
                                    break;
                                case "vspace":
                                    modified = true;
                                    css.AppendFormat("padding-top:{0};padding-bottom:{0};", UnitParse(value));
                                    break;
                                case "hspace":
                                    modified = true;
                                    css.AppendFormat("padding-left:{0};padding-right:{0};", UnitParse(value));
                                    break;
                                case "width":
                                case "height":
                                    modified = true;
                                    css.AppendFormat("{0}:{1};", attribute.Value, UnitParse(value));
                                    break;
                                case "lang":
                                    // Clean up tags added by switching to apple desktop doc from pages
                                    // e.g. <span lang="en-GB" class="Apple-style-span *Apple-converted-space* *Apple-tab-span">
                                    modified = true;
                                    break;
                                case "class":
                                    // Only the class value Apple-style-span is removed. Other
                                    // class values stay, but hasReplacements is still set, so the
                                    // style text is rewritten.
                                    if (value.Equals("Apple-style-span", StringComparison.OrdinalIgnoreCase))
                                    {
                                        modified = true;
                                    }
                                    break;
                                default:
                                    break;
                            }

                            if (modified)
                            {
                                ErrorLog.WriteLine(string.Format(cssErrorMessage, replacementError));
                                // Remove attribute, and continue
                                text = Regex.Replace(text, Regex.Escape(replacementError), string.Empty, RegexOptions.IgnoreCase);
                            }
                        }
                    }
                }
            }

            // Example: <font color="red"> loses ' color="red"'. Because the tag had no style
            // attribute, ' style="color:red;"' is inserted before its final '>'.
            if (hasReplacements)
            {
                // styleAttribute has no closing quote, so the tag's own closing quote is kept when
                // it is replaced by the extended CSS.
                if (text.IndexOf(styleAttribute, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    text = text.Trim().Replace(styleAttribute, css.ToString());
                }
                else
                {
                    css.Append("\"");
                    text = text.Trim().Insert(text.Length - 1, css.ToString());
                }
            }
            return HttpUtility.UrlDecode(text);
        }

        /// <summary>
        /// Returns the allowed CSS 2.1 properties.
        /// </summary>
        private string GetCssPropertiesCSV()
        {
            // List comes from 
            // http://www.w3.org/TR/CSS21/aural.html#mixing-properties
            // Added here to ensure no other styles are left in the html
            // other than css2.1 style properties. Modified to conform
            // to html css definition.
            return "alignment-adjust,alignment-baseline,animation,animation-delay,"
                + "animation-direction,animation-duration,animation-iteration-count,animation-name,animation-play-state,animation-timing-function,appearance,"
                + "azimuth,background,background-attachment,background-break,background-clip,background-color,background-image,background-origin,"
                + "background-position,background-repeat,background-size,baseline-shift,binding,bookmark-label,bookmark-level,bookmark-target,border,border-bottom,border-bottom-color,"
                + "border-bottom-left-radius,border-bottom-right-radius,border-bottom-style,border-bottom-width,border-collapse,border-color,"
                + "border-image,border-image-outset,border-image-repeat,border-image-slice,border-image-source,border-image-width,border-left,"
                + "border-left-color,border-left-style,border-left-width,border-length,border-radius,border-right,border-right-color,border-right-style,"
                + "border-right-width,border-spacing,border-style,border-top,border-top-color,border-top-left-radius,border-top-right-radius,"
                + "border-top-style,border-top-width,border-width,bottom,box-align,box-decoration-break,box-direction,box-flex,box-flex-group,"
                + "box-lines,box-ordinal-group,box-orient,box-pack,box-shadow,box-sizing,caption-side,clear,clip,color,color-profile,"
                + "column-break-after,column-break-before,column-count,column-fill,column-gap,column-rule,column-rule-color,column-rule-style,"
                + "column-rule-width,column-span,column-width,columns,content,counter-increment,counter-reset,crop,cue,cue-after,"
                + "cue-before,cursor,direction,display,display-model,display-role,dominant-baseline,drop-initial-after-adjust,drop-initial-after-align,drop-initial-before-adjust,"
                + "drop-initial-before-align,drop-initial-size,drop-initial-value,"
                + "elevation,empty-cells,fit,fit-position,float,float-offset,font,font-family,"
                + "font-size,font-size-adjust,font-stretch,font-style,font-variant,font-weight,grid-columns,grid-rows,hanging-punctuation,height,hyphenate-after,hyphenate-before,"
                + "hyphenate-character,hyphenate-lines,hyphenate-resource,hyphens,icon,image-orientation,"
                + "image-resolution,inline-box-align,left,letter-spacing,line-height,line-stacking,line-stacking-ruby,line-stacking-shift,"
                + "line-stacking-strategy,list-style,list-style-image,list-style-position,list-style-type,margin,margin-bottom,margin-left,margin-right,margin-top,mark,mark-after,mark-before,"
                + "marks,marquee-direction,marquee-play-count,marquee-speed,marquee-style,max-height,max-width,min-height,"
                + "min-width,move-to,nav-down,nav-index,nav-left,nav-right,nav-up,"
                + "opacity,orphans,outline,outline-color,outline-offset,outline-style,outline-width,overflow,overflow-style,overflow-x,overflow-y,padding,padding-bottom,padding-left,"
                + "padding-right,padding-top,page,page-break-after,page-break-before,page-break-inside,page-policy,pause,"
                + "pause-after,pause-before,phonemes,pitch,pitch-range,play-during,position,presentation-level,"
                + "punctuation-trim,quotes,rendering-intent,resize,rest,rest-after,rest-before,"
                + "richness,right,rotation,rotation-point,ruby-align,ruby-overhang,ruby-position,ruby-span,size,speak,speak-header,speak-numeral,"
                + "speak-punctuation,speech-rate,stress,string-set,tab-side,table-layout,target,target-name,target-new,target-position,text-align,"
                + "text-align-last,text-decoration,text-emphasis,text-height,text-indent,text-justify,text-outline,text-replace,text-shadow,"
                + "text-transform,text-wrap,top,transition,transition-delay,transition-duration,transition-property,transition-timing-function,"
                + "unicode-bidi,vertical-align,visibility,voice-balance,voice-duration,voice-family,voice-pitch,voice-pitch-range,voice-rate,"
                + "voice-stress,voice-volume,volume,white-space,white-space-collapse,widows,width,word-break,word-spacing,word-wrap,z-index";
        }

        /// <summary>
        /// Font sizes 1 to 7 map to CSS keywords. Any other value, including "+1" or "", returns an
        /// empty string.
        /// </summary>
        private string GetCssSize(string size)
        {
            // Since font size is normalized to 11px for the doc body, set a css size class
            // else everything looks huge and apps like notebook break.
            // We only supply correct css size properties, for all other font sizes from word 
            // Allow our normalization to take over. Not sure how else we can handle this properly?
            // as word docs that need resizing in the l4yout, will break.
            string cssSize = string.Empty;
            switch (size)
            {
                case ("1")://xx-small
                    cssSize = "xx-small";
                    break;
                case ("2")://x-small
                    cssSize = "x-small";
                    break;
                case ("3")://small
                    cssSize = "small";
                    break;
                case ("4")://smaller
                    cssSize = "smaller";
                    break;
                case ("5")://medium
                    cssSize = "medium";
                    break;
                case ("6")://larger
                    cssSize = "larger";
                    break;
                case ("7")://large
                    cssSize = "large";
                    break;
            }
            return cssSize;
        }

        /// <summary>
        /// Returns the text between the first two double quotes, for example "\"red\"" gives "red".
        /// If there is no complete pair, the input is returned unchanged.
        /// </summary>
        private string GetDataBetweenQuotes(string quotedText)
        {
            int indexOfFirstQuote = quotedText.IndexOf('"');
            if (indexOfFirstQuote != -1)
            {
                int nextQuoteIndex = quotedText.IndexOf('"', indexOfFirstQuote + 1);
                if (nextQuoteIndex != -1)
                {
                    return quotedText.Substring(indexOfFirstQuote + 1, nextQuoteIndex - 1 - indexOfFirstQuote);
                }
            }
            return quotedText;
        }

        /// <summary>
        /// Collects the text inside each pair of double quotes, left to right. Each distinct value
        /// is kept once, and an unpaired last quote is ignored.
        /// </summary>
        private List<string> GetQuotedValues(string text)
        {
            List<string> quotedValues = new List<string>();
            int startIndex = 0;
            startIndex = text.IndexOf('"');
            while (startIndex != -1 && startIndex < text.Length)
            {
                int nextQuoteIndex = text.IndexOf('"', startIndex + 1);
                if (nextQuoteIndex == -1)
                {
                    break;
                }
                string value = text.Substring(startIndex + 1, nextQuoteIndex - 1 - startIndex);
                if (!quotedValues.Contains(value))
                {
                    quotedValues.Add(value);
                }
                startIndex = text.IndexOf('"', nextQuoteIndex + 1);
            }
            return quotedValues;
        }

        /// <summary>
        /// Gets the Style attribute and content, or inserts the content if the attribute does not exist.
        /// </summary>
        private string GetStyleAttributeAndValue(string[] attributes, out bool isEmptyStyleAttribute)
        {
            // When there is no style attribute, the result is ' style="', with a leading space and
            // no closing quote. The caller then inserts a new attribute.
            isEmptyStyleAttribute = true;
            string styleAttribute = " style=\"";
            for (int i = 0; i < attributes.Length; i++)
            {
                string[] nameValue = attributes[i].Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                if (nameValue.Length > 1)
                {
                    // This matches any attribute name that contains "style", ignoring case. The
                    // first such attribute wins.
                    int index = nameValue[0].IndexOf("style", StringComparison.OrdinalIgnoreCase);
                    if (index != -1)
                    {
                        // The returned text is 'style="' plus the current content, with no closing
                        // quote. It is the search key for the later Replace in
                        // FixDeprecatedAttributes.
                        styleAttribute = string.Format("style=\"{0}", GetDataBetweenQuotes(nameValue[1]));
                        isEmptyStyleAttribute = false;

                        return styleAttribute;
                    }
                }
            }
            return styleAttribute;
        }

        /// <summary>
        /// Url encode quoted attribute content so that it parses correctly in the html, since html attribute content does not support
        /// quotes within other quotes.
        /// </summary>
        private string HtmlDecodeQuotedAttributeValue(string htmlElement)
        {
            List<string> quotedAttributeValues = GetQuotedValues(htmlElement);
            foreach (string quotedValue in quotedAttributeValues)
            {
                // Each value is replaced wherever it occurs in the tag, ignoring case, including
                // matches in attribute names.
                htmlElement = Regex.Replace(htmlElement, Regex.Escape(quotedValue), HttpUtility.UrlEncode(quotedValue), RegexOptions.IgnoreCase);
            }
            return htmlElement;
        }

        /// <summary>
        /// A name is allowed only if it exactly matches, ignoring case and surrounding spaces, an
        /// entry of the list built from GetCssPropertiesCSV.
        /// </summary>
        private bool IsValidCSS(string value)
        {
            foreach (string cssProp in cssProperties)
            {
                if (cssProp.Equals(value.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsXmlElement(string match, TagType tag)
        {
            foreach (string xmlPrefix in xmlPrefixList)
            {
                // Only prefixes seen in earlier namespace declarations are checked. Until one is
                // registered, this always returns false.
                if (match.IndexOf(string.Format(xmlStartTagFormat, xmlPrefix), StringComparison.OrdinalIgnoreCase) != -1 ||
                    match.IndexOf(string.Format(xmlEndTagFormat, xmlPrefix), StringComparison.OrdinalIgnoreCase) != -1)
                {
                    ErrorLog.WriteLine(string.Format("### Found illegal xml element in document. Removing {0} element {1}|", tag.ToString(), match));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a collection of class names, and CSS styles that need to replaced inline for use when class style sheets are removed.
        /// </summary>
        /// <param name="html">HTML with css style blocks that need to be parsed</param>
        private void ParseClassNames(ref string html, string styleElement)
        {
            if (styleClasses == null)
            {
                styleClasses = new Dictionary<string, string>();
            }
            // Cater for simple replacement for now, don't use css parser yet
            int indexOfOpeningTag = styleElement.IndexOf(">") + 1;
            int indexOfClosingTag = styleElement.IndexOf("</style>", StringComparison.OrdinalIgnoreCase);
            string classStyleBlock = styleElement.Substring(indexOfOpeningTag, indexOfClosingTag - indexOfOpeningTag);
            int classSelectorIndex = classStyleBlock.IndexOf('.');
            if (classSelectorIndex == -1)
            {
                return;
            }

            int cssStartIndex = classStyleBlock.IndexOf('{', classSelectorIndex) + 1;
            int cssEndIndex = classStyleBlock.IndexOf('}', cssStartIndex);
            if (cssStartIndex == -1 || cssEndIndex == -1)
            {
                // Invalid css style
                return;
            }

            string className = classStyleBlock.Substring(classSelectorIndex, cssStartIndex - 1 - classSelectorIndex);
            List<string> css = new List<string>();
            do
            {
                string inlinecss = classStyleBlock.Substring(cssStartIndex, cssEndIndex - cssStartIndex);
                string[] styles = inlinecss.Split(new char[] { ';' });
                foreach (string style in styles)
                {
                    // though mso styles wont match valid css styles, keep for now, anyway due to repitition.
                    string[] keyvalue = style.Split(new char[] { ':' });
                    if (keyvalue.Length == 2)
                    {
                        string key = keyvalue[0].Trim();
                        string value = keyvalue[1].Trim().Replace("\"", "'");
                        if (IsValidCSS(key))
                        {
                            css.Add(string.Format("{0}:{1}", key, value));
                        }
                    }
                }
                cssStartIndex = classStyleBlock.IndexOf('{', cssEndIndex);
                if (cssStartIndex != -1)
                {
                    cssEndIndex = classStyleBlock.IndexOf('}', cssStartIndex);
                }
            } while (cssStartIndex != -1 && cssEndIndex != -1);

            // Dictionary.Add throws if an earlier style block recorded the same selector text.
            // styleClasses persists across calls on the same instance.
            styleClasses.Add(className, string.Join(";", css.ToArray()));
        }


        /// <summary>
        /// Update the schemeName (prefix) dictionary for future xml element matching
        /// </summary>
        /// <remarks>
        /// Parsing is very light and fails to detect unmatched angle brackets and quotes, but there's usually enough of the mark-up
        /// to work out what the author was trying to do.
        /// </remarks>
        /// <param name="markup">Any markup text</param>
        private void ParseXmlNamespace(string markup)
        {
            // Check there is an xml namespace element
            bool isXmlNamespaceElement = (markup.IndexOf("<?xml:", StringComparison.OrdinalIgnoreCase) != -1);

            if (isXmlNamespaceElement)
            {
                // Remove it and output error message
                ErrorLog.WriteLine(string.Format("### Found illegal xml namespace declaration in document. Removing namespace {0}|", markup));

                // Fetch prefix
                int prefixIndex = markup.IndexOf("prefix = ", StringComparison.OrdinalIgnoreCase);
                if (prefixIndex != -1)
                {
                    int startIndex = prefixIndex + "prefix = ".Length;
                    int endIndex = markup.IndexOf(" ", startIndex);
                    string prefixValue = string.Empty;
                    if (endIndex != -1)
                    {
                        prefixValue = markup.Substring(startIndex, endIndex - startIndex);
                    }

                    // Add prefix to the "Remove Element" List - some code to optomize removal
                    if (prefixValue != string.Empty)
                    {
                        xmlPrefixList.Add(GetDataBetweenQuotes(prefixValue));
                    }
                }

            }
        }

        /// <summary>
        /// Removes conditional vml content that is provided by default
        /// </summary>
        /// <remarks>
        /// Parsing is very light and fails to detect unmatched angle brackets and quotes, but there's usually enough of the mark-up
        /// to work out what the author was trying to do.
        /// </remarks>
        /// <param name="html">Any markup text</param>
        private string RemoveConditionalNotVMLTag(string html)
        {
            // The !vml conditions wrap the fallback content. Only the markers are removed, so that
            // content stays in the document.
            Pair bracketsAroundNotVml = new Pair("<![if !vml]>", "<![endif]>");
            Pair commentAroundNotVml = new Pair("<!--[if !vml]-->", "<!--[endif]-->");
            List<Pair> conditionalStatements = new List<Pair>(2);
            conditionalStatements.Add(bracketsAroundNotVml);
            conditionalStatements.Add(commentAroundNotVml);
            foreach (Pair condition in conditionalStatements)
            {
                // We're only interested in the start and end conditional tag, not what's inside it.
                string first = (string)condition.First;
                string second = (string)condition.Second;
                int startIndex = -1;
                do
                {
                    startIndex = html.IndexOf(first, StringComparison.OrdinalIgnoreCase);
                    if (startIndex != -1)
                    {
                        // endIndex is found before the opening marker is removed, so first.Length
                        // is subtracted to allow for the shift.
                        int endIndex = html.IndexOf(second, startIndex);
                        html = html.Remove(startIndex, first.Length);
                        // If this was the one before the if statement, it'll get overwritten later, fine!
                        if (endIndex != -1)
                        {
                            html = html.Remove(endIndex - first.Length, second.Length);
                        }

                        ErrorLog.WriteLine(string.Format("### Found ms-word specific conditional statements for VML alternate content. Removing only the conditional start statement {0}, and ending tag {1} but keeping the contents.This is the replacement for VML provided by ms-word itself.", first, second));
                    }
                } while (startIndex != -1);
            }
            return html;

        }

        private string RemoveMsoClass(string element)
        {
            foreach (string msoClassName in MsoClassNames)
            {
                // Both the quoted and unquoted forms are tried. The removal length is based on the
                // unquoted form, and the removed text runs up to the next space or '>'.
                string classMatch = string.Format(" class=\"{0}", msoClassName);
                string classMatchWithoutQuotes = string.Format(" class={0}", msoClassName);
                int classIndex = element.IndexOf(classMatch, StringComparison.OrdinalIgnoreCase);
                if (classIndex == -1)
                {
                    classIndex = element.IndexOf(classMatchWithoutQuotes, StringComparison.OrdinalIgnoreCase);
                }

                if (classIndex != -1)
                {
                    int classIndexPlusLength = classIndex + classMatchWithoutQuotes.Length;
                    int endIndex = element.IndexOf(" ", classIndexPlusLength);
                    int endIndex2 = element.IndexOf(">", classIndexPlusLength);
                    // The removed text ends at whichever comes first, the next space or '>'. For
                    // example, ' class="MsoNormal"' is removed from '<p class="MsoNormal">'.
                    int fullIndex = (endIndex != -1 && endIndex < endIndex2) ? endIndex : endIndex2;
                    if (fullIndex > 0)
                    {
                        string elementMathWithMsoClassName = element.Substring(classIndex, fullIndex - classIndex);
                        ErrorLog.WriteLine(string.Format("### Found ms-word specific class name in document. Removing {0} to reduce bloat.", elementMathWithMsoClassName));
                        element = element.Replace(elementMathWithMsoClassName, string.Empty);
                    }
                }
            }
            return element;
        }

        private string RemoveMSWordSpecificStyleAttributes(string htmlElement)
        {
            // Only the first style attribute in the tag is filtered.
            int index = htmlElement.IndexOf("style=\"", StringComparison.OrdinalIgnoreCase);
            if (index != -1)
            {
                int startIndex = index + "style=\"".Length;
                int endIndex = htmlElement.IndexOf("\"", startIndex);
                if (endIndex == -1)
                {
                    // incomplete style attribute..."
                    return htmlElement;
                }
                int characterCountStyleContent = endIndex - startIndex;
                if (characterCountStyleContent == 0)
                {
                    // An empty style="" is removed together with the one character before it,
                    // which is expected to be the separating space.
                    string emptyStyleAttribute = htmlElement.Substring(index - 1, endIndex - index + 2);
                    return htmlElement.Replace(emptyStyleAttribute, string.Empty);
                }

                // &quot; becomes ' and line breaks are removed before the content is split into
                // properties.
                string styles = htmlElement.Substring(startIndex, characterCountStyleContent).Replace("&quot;", "'").Replace("\r\n", string.Empty);
                htmlElement = htmlElement.Remove(startIndex, characterCountStyleContent);
                htmlElement = htmlElement.Insert(startIndex, styles);

                string[] styleProperties = styles.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < styleProperties.Length; i++)
                {
                    string keyValue = styleProperties[i];
                    string[] kv = keyValue.Split(new char[] { ':' });
                    string key = kv[0];
                    string value = string.Empty;
                    if (kv.Length > 1)
                    {
                        value = kv[1];
                    }
                    // Remove mso prefixed style names.
                    if (keyValue.Trim().Length > 0 && (!IsValidCSS(key) || value.IndexOf(msoStyleAttribute) != -1))
                    {
                        string lastCharacter = i == styleProperties.Length - 1 ? string.Empty : ";";
                        htmlElement = htmlElement.Replace(keyValue + lastCharacter, string.Empty);
                        ErrorLog.WriteLine(string.Format("### Found ms-word specific inline css style property. Removing {0}.", keyValue));
                    }
                }

                if (startIndex < htmlElement.Length)
                {
                    endIndex = htmlElement.IndexOf("\"", startIndex);
                    characterCountStyleContent = endIndex - startIndex;
                    styles = htmlElement.Substring(startIndex, characterCountStyleContent);
                    // If filtering left the attribute blank, ' style=""' is removed as a whole,
                    // including its leading space.
                    if (styles.Trim() == string.Empty)
                    {
                        // there's no style attribute content, remove it...
                        htmlElement = htmlElement.Remove(index - 1, " style=\"\"".Length);
                    }

                }
            }
            return htmlElement;
        }

        /// <summary>
        /// Substitutes any classes used within a body element with the equivalnet inline css style.
        /// </summary>
        /// <param name="element">Element to check for classes to substitute with inline CSS</param>
        /// <returns>Element with substituted CSS or original element.</returns>
        private string SubStituteClassNameWithInlineCss(string element)
        {
            if (styleClasses == null)
            {
                return element;
            }
            int classNameIndex = element.IndexOf("class=");
            if (classNameIndex == -1)
            {
                return element;
            }

            int indexAfterClassAssignement = classNameIndex + "class=".Length;
            int nextSpace = element.IndexOf(" ", classNameIndex);
            if (nextSpace == -1)
            {
                nextSpace = element.IndexOf(">", classNameIndex);
            }
            if (nextSpace == -1)
            {
                return element;
            }
            string className = GetDataBetweenQuotes(element.Substring(indexAfterClassAssignement, nextSpace - indexAfterClassAssignement));
            foreach (KeyValuePair<string, string> styleClassPair in styleClasses)
            {
                string inlineContent = styleClassPair.Value;
                if (styleClassPair.Key.IndexOf(string.Format(".{0}", className)) != -1)
                {
                    element = element.Remove(classNameIndex, nextSpace - classNameIndex);
                    int indexOfStyleOrLang = element.IndexOf("style=");
                    if (indexOfStyleOrLang != -1)
                    {
                        // Find the next space or tag ending from this point...
                        int nextAssignement = element.IndexOf(" ", indexOfStyleOrLang);
                        if (nextAssignement == -1)
                        {
                            nextAssignement = element.IndexOf(">", indexOfStyleOrLang);
                        }
                        if (nextAssignement != -1)
                        {
                            string styleBlock = GetDataBetweenQuotes(element.Substring(indexOfStyleOrLang, nextAssignement - indexOfStyleOrLang));
                            if (!styleBlock.EndsWith(";") && inlineContent.EndsWith(";"))
                            {
                                styleBlock = styleBlock + ";";
                            }
                            styleBlock = styleBlock + inlineContent;
                            element = element.Remove(indexOfStyleOrLang, nextAssignement - indexOfStyleOrLang);
                            classNameIndex = indexOfStyleOrLang;
                        }
                    }
                    ErrorLog.WriteLine(string.Format("### style blocks invalid inside body element. Replacing classname '{0}' with inline css equivalent {1}", className, inlineContent));
                    element = element.Insert(classNameIndex, string.Format("style=\"{0}\"", inlineContent));
                    return element;
                }
            }
            return element;
        }

        /// <summary>
        /// Substitutes the matching semantic element with its ms-word replacement...
        /// </summary>
        /// <param name="match">element to substitute.</param>
        private bool SubstituteMatchingElement(string match, out string replacement)
        {
            foreach (KeyValuePair<string, string> replaceElement in ElementsToReplace)
            {
                // The first key found anywhere in the tag decides the replacement. Later keys are
                // not tried.
                if (match.IndexOf(replaceElement.Key, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    // Because the rest of the match depends on it character casing and atributes etc, we only replace the element tag name here.
                    // which is the match key, since every other algorithm needs to match its contents
                    // first.
                    if (match.IndexOf("<?xml", StringComparison.OrdinalIgnoreCase) == -1 &&
                        match.IndexOf("<meta", StringComparison.OrdinalIgnoreCase) == -1)
                    {
                        replacement = Regex.Replace(match, Regex.Escape(replaceElement.Key), replaceElement.Value, RegexOptions.IgnoreCase);
                    }
                    else
                    {
                        replacement = Regex.Replace(match, Regex.Escape(match), replaceElement.Value, RegexOptions.IgnoreCase);
                    }
                    return true;
                }
            }
            replacement = match;
            return false;
        }

        /// <summary>
        /// Parses the value for a unit. If none exists px is used.
        /// </summary>
        private string UnitParse(string value)
        {
            string v = value;
            // A bare number gets "px" added, so "100" becomes "100px". Values with a unit and
            // empty values are returned unchanged.
            if (!Helper.HasUnitDefined(value) && value.Length > 0)
            {
                v = value + "px";
            }
            return v;
        }

        #endregion Private Methods

        #endregion Methods

    }
}
