using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Web;
using System.Linq;
using System.Web.UI;
using System.Runtime.CompilerServices;
using System.Web.UI.WebControls;
using System.Web.Script.Serialization;
using System.Runtime.Serialization.Json;
using System.Reflection;

#region "SyntaxHighlighter.cs"
namespace Daltevo
{
    /// <summary>
    /// SyntaxHighlighter - A syntax highlighting utility for .NET.
    /// 
    /// This is a library that allows a programmer to syntax highlight source code, css, xml,
    /// etc. It's simple to use and supports numerous languages. It does not do client-side syntax
    /// highlighting (where the javascript takes the source code and them colors it within the client's
    /// browser). Instead it utilizes .NET's Regular Expressions and Regular Expression Compliation
    /// to quickly generate HTML code with headers and spans, so that syntax highlighting style preferences
    /// can be contained in a CSS file.  
    /// </summary>
    public class SyntaxHighlighter
    {

        private const string lineContentCss = @" style=""float:left;""";
        private bool _allowLineNumbering;
        private Sylara.CodeHilighter.Engine.SyntaxHighlighting.IParser htmlparser = null;
        private bool _showLanguageName;
        private string _sourceCode;
        private string _language = "C#";

        /// <summary>
        /// Defaults to a new HtmlParser, with line numbering off and no source code.
        /// </summary>
        public SyntaxHighlighter(string language) : this(language, new Sylara.CodeHilighter.Engine.SyntaxHighlighting.HtmlParser()) { }
        public SyntaxHighlighter(string language, Sylara.CodeHilighter.Engine.SyntaxHighlighting.IParser parser) : this(language, parser, false, null) { }
        public SyntaxHighlighter(string language, Sylara.CodeHilighter.Engine.SyntaxHighlighting.IParser parser, string sourceCode) : this(language, parser, false, sourceCode) { }
        public SyntaxHighlighter(string language, Sylara.CodeHilighter.Engine.SyntaxHighlighting.IParser parser, bool allowLineNumbering, string sourceCode)
        {
            _language = language;
            htmlparser = parser;
            _allowLineNumbering = allowLineNumbering;
            _sourceCode = sourceCode;
        }

        /// <summary>
        /// Gets or sets the value indicating if we're going to display line numbers.
        /// </summary>
        /// <value><c>true</c> if [allow line numbering]; otherwise, <c>false</c>.</value>
        public bool AllowLineNumbering
        {
            get
            {
                return _allowLineNumbering;
            }
            set
            {
                _allowLineNumbering = value;
            }
        }

        /// <summary>
        /// The language that we're trying to parse out and color.
        /// Each language is unique and is kept in the respective
        /// language's helper library.
        /// </summary>
        /// <value>The language.</value>
        public string Language
        {
            get
            {
                return _language;
            }
            set
            {
                _language = value;
            }
        }

        /// <summary>
        /// Gets or sets the parser object used for the syntax highlighter.
        /// </summary>
        /// <value>The parser.</value>
        public Sylara.CodeHilighter.Engine.SyntaxHighlighting.IParser Parser
        {
            get
            {
                return htmlparser;
            }
            set
            {
                htmlparser = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show language name] in the parsed output.
        /// </summary>
        /// <value><c>true</c> if [show language name]; otherwise, <c>false</c>.</value>
        public bool ShowLanguageName
        {
            get
            {
                return _showLanguageName;
            }
            set
            {
                _showLanguageName = value;
            }
        }

        /// <summary>
        /// The source code to be parsed.
        /// </summary>
        /// <value>The source code.</value>
        public string SourceCode
        {
            get
            {
                return _sourceCode;
            }
            set
            {
                _sourceCode = value;
            }
        }

        /// <summary>
        /// Method that will decide if we actually return parsed and syntax
        /// highlighted source code or not.
        /// </summary>
        /// <returns></returns>
        public string GetParsedSourceCode()
        {
            // Null or empty source returns an empty string before the register is touched. The
            // (string, bool) overload has no such check and parses whatever it is given.
            if (String.IsNullOrEmpty(SourceCode))
            {
                return String.Empty;
            }

            // Same output as GetParsedSourceCode(false).
            return GetParsedSourceCode(SourceCode, false);
        }

        /// <summary>
        /// Method that will decide if we actually return parsed and syntax
        /// highlighted source code or not.
        /// </summary>
        /// <param name="inlineCss">By setting the "InlineCss" flag to True, you can force the syntax highlighter to 
        /// generate inline Css in the highlighted span tags, so you do not need to use a reference to the styles in your
        /// Css file or inline in the Head section of the html/aspx page.
        /// This becomes useful for instance when you need to provide BBCode support and you want automatic syntax highlighting
        /// when showing code inside the bbcode tags.  Since you won't be able to use references to styles or to Css files,
        /// you need to force the inline Css to be used when the tags are being parsed.
        /// </param>
        /// <returns></returns>
        public string GetParsedSourceCode(bool inlineCss)
        {
            if (String.IsNullOrEmpty(SourceCode))
            {
                return String.Empty;
            }

            return GetParsedSourceCode(SourceCode, inlineCss);
        }

        /// <summary>
        /// Parses the source with the highlighter registered for the current language
        /// and wraps the result, with or without line numbering.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="inlineCss">if set to <c>true</c> [inline CSS].</param>
        /// <returns>string of formatted and syntax highlighted source code</returns>
        public string GetParsedSourceCode(string source, bool inlineCss)
        {
            // The highlighter is looked up by the current Language string in the shared register.
            // Language must match a registered key exactly as stored there.
            var baseHelper = Sylara.CodeHilighter.Engine.SyntaxHighlighting.Register.Instance;
            var highlighter = baseHelper.Highlighters[Language];
            // The parser is assigned to the registered highlighter before Parse, so Parse uses
            // this object's Parser rather than whatever was set on it earlier.
            highlighter.Parser = Parser;
            source = highlighter.Parse(source);

            // With line numbering on, only an HtmlParser adds the numbering. Any other parser
            // returns the parsed text as is, with no linecontent wrapper.
            if (AllowLineNumbering)
            {
                if (Parser as Sylara.CodeHilighter.Engine.SyntaxHighlighting.HtmlParser != null)
                {
                    var htmlParser = Parser as Sylara.CodeHilighter.Engine.SyntaxHighlighting.HtmlParser;
                    source = htmlParser.CreateLineNumbering(source, inlineCss);
                }
            }
            else
            {
                // Without line numbering the parsed text goes in a linecontent div around a pre
                // block. With inlineCss false this yields <div class="linecontent">. With
                // inlineCss true it yields <div class="linecontent" style="float:left;">.
                var cssContent = string.Empty;
                if (inlineCss)
                {
                    cssContent = lineContentCss;
                }

                var lineNumberingSourceCode = string.Format("<div class=\"linecontent\"{0}>\r\n                <pre>{1}</pre>\r\n            </div>", cssContent, source);

                source = lineNumberingSourceCode;
            }

            return source;
        }
    }
}
#endregion

#region "WordNode.cs"
namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    public class WordNode : NodeBase
    {
        private List<string> entities;
        private bool ignoreCase;
        public WordNode()
            : base()
        {
            entities = new List<string>();
        }

        /// <summary>
        /// This collection of entities is a list of words that need to be matched for the current node to be used.
        /// </summary>
        public List<string> Entities
        {
            get
            {
                return entities;
            }
        }

        public bool IgnoreCase
        {
            get
            {
                return ignoreCase;
            }
            set
            {
                if (value != ignoreCase)
                {
                    ignoreCase = value;
                }
            }
        }
    }
}
#endregion

#region "(P3-10) Parsers DLLs > (P3 - Engine) > Children of HighlighterBase > CSSHighlighter.cs"
namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    public class CSSHighlighter : HighlighterBase
    {
        public CSSHighlighter() : this(null) { }

        public CSSHighlighter(IParser parser)
            : base(parser)
        {
            Name = "CSS";
            FullName = "CSS";

            TagValues.Add("css");
            FileExtensions.Add("css");
        }

        public override IScanner BuildEntryPointScanner(TokenizerBase tokenizer, OccurrenceCollection scannerResult)
        {
            // Tokenizer and ScannerResult are stored on this highlighter first, and the CssScanner
            // is then built from the stored values.
            CssScanner scanner = null;
            Tokenizer = tokenizer;
            ScannerResult = scannerResult;

            scanner = new CssScanner(Tokenizer, ScannerResult);
            // Comment blocks are handled by a scanner chained as the CSS scanner's Child.
            scanner.Child = BuildCommentBlockScanner();
            return scanner;
        }

        /// <summary>
        /// The new instance shares this highlighter's Parser object rather than a new one.
        /// </summary>
        public override HighlighterBase Create()
        {
            return new CSSHighlighter(Parser);
        }
    }
}
#endregion

#region "XmlTagNode.cs"
namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    public class XmlTagNode : NodeBase
    {
        public XmlTagNode() : base() { }
    }
}
#endregion

#region "PhoneticRuleCollection.cs"
namespace NetSpell.SpellChecker.Dictionary.Phonetic
{
    /// <summary>
    /// Represents a collection of phonetic rules
    /// </summary>
    public class PhoneticRuleCollection : System.Collections.ObjectModel.Collection<PhoneticRule>
    {
        /// <summary>
        /// Initializes a new instance of PhoneticRuleCollection
        /// </summary>
        public PhoneticRuleCollection() { }
        /// <summary>
        /// Initializes a new instance of PhoneticRuleCollection based on another
        /// </summary>
        public PhoneticRuleCollection(PhoneticRuleCollection value) { this.AddRange(value); }
        /// <summary>
        /// Initializes a new instance of PhoneticRuleCollection containing any array of PhoneticRules
        /// </summary>
        public PhoneticRuleCollection(PhoneticRule[] value) { this.AddRange(value); }
        /// <summary>
        /// Adds an array of PhoneticRule objects to the end of the PhoneticRuleCollection.
        /// </summary>
        public void AddRange(PhoneticRule[] value)
        {
            // A null array throws at value.Length. Rules are appended in array order and
            // duplicates are kept.
            for (int i = 0; (i < value.Length); i = (i + 1))
            {
                this.Add(value[i]);
            }
        }
        /// <summary>
        /// Adds the contents of another PhoneticRuleCollection to the end of the collection.
        /// </summary>
        public void AddRange(PhoneticRuleCollection value)
        {
            // Count is read again on every pass, and items are appended in the source collection's
            // order.
            for (int i = 0; (i < value.Count); i = (i + 1))
            {
                this.Add(value[i]);
            }
        }
        /// <summary>
        /// Returns an enumerator that can iterate through the PhoneticRuleCollection.
        /// </summary>
        public new PhoneticRuleEnumerator GetEnumerator()
        {
            return new PhoneticRuleEnumerator(this);
        }
    }
}
#endregion

#region "(P3) Editor > MediaFrameThumbnailCollectionEditor.cs"
namespace Daltevo
{
    /// <summary>
    /// Collection editor for media item thumbnails.
    /// </summary>
    public class MediaFrameThumbnailCollectionEditor : CollectionEditor
    {
        public MediaFrameThumbnailCollectionEditor(Type type) : base(type) { }

        /// <summary>
        /// Only one thumbnail item can be selected in the editor's list at a time.
        /// </summary>
        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }

        protected override CollectionEditor.CollectionForm CreateCollectionForm()
        {
            var collectionEditor = base.CreateCollectionForm();
            // Sets the caption of the editor window.
            collectionEditor.Text = "Media item thumbnail";
            return collectionEditor;
        }

        /// <summary>
        /// Only public instance constructors are considered, with no arguments passed. An item type
        /// without a public parameterless constructor makes Activator throw MissingMethodException.
        /// </summary>
        protected override object CreateInstance(Type itemType)
        {
            return Activator.CreateInstance(itemType, BindingFlags.CreateInstance | BindingFlags.Public | BindingFlags.Instance,
                null, null, null);
        }

        /// <summary>
        /// MediaItemThumbnail is the only type the editor offers when a new item is added.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            return new[] { typeof(MediaItemThumbnail) };
        }
    }
}
#endregion
