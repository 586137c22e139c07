/*
 * Converts loosely written HTML into XHTML markup by reading it through an SgmlReader that is
 * driven by an XHTML DTD and entity files loaded from the assembly's embedded resources. ParseHtml
 * first calls Startup, which opens the DTD stream for the current Schema and fills
 * MnemonicEntities if it is empty. When IgnorePreTagContents is set, ParseHtml also swaps each pre
 * block for a placeholder div before parsing, so the reader never reformats it. PreTagAppend puts
 * those blocks back afterwards, using the _replacementTagsList map that PreTagExtract filled. The
 * outcome is returned as a ParsedSourceContent.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Sgml;

namespace Daltevo {
    public class HtmlDtdParser {
        #region Infrastructure
        /// <summary>
        /// Format for embedded resource names, where {0} takes a DTD or entity file name.
        /// </summary>
        private const string dtdFolder = "Daltevo.Resources.Dtd.{0}";
        private bool _ignorePreTagContents = true;
        private bool _prettyHtml = true;
        private CaseFolding _caseFolding = CaseFolding.ToLower;
        private Stream _dtdStream;
        /// <summary>
        /// Resource names that Helper.GetManifestResourceName searches when it builds each resource
        /// lookup.
        /// </summary>
        private string[] _manifestResourceNamesCache;
        /// <summary>
        /// Maps an entity file name to its open resource stream and is handed to every SgmlReader.
        /// </summary>
        private Dictionary<string, Stream> _mnemonicEntities;
        /// <summary>
        /// Maps each placeholder div to the pre block it replaced; PreTagExtract rebuilds it on
        /// every call.
        /// </summary>
        private Dictionary<string, string> _replacementTagsList;
        private DtdSchema _schema;
        #endregion

        #region Constructor(s)
        public HtmlDtdParser()
            : this(null, DtdSchema.XhtmlStrict) {

        }
        public HtmlDtdParser(DtdSchema schema)
            : this(null, schema) {

        }
        /// <summary>
        /// A null cache falls back to reading this assembly's own resource names once, here.
        /// </summary>
        public HtmlDtdParser(string[] manifestResourceNamesCache, DtdSchema schema) {
            _manifestResourceNamesCache = manifestResourceNamesCache;
            if (_manifestResourceNamesCache == null) {
                _manifestResourceNamesCache =
                    typeof(HtmlDtdParser).Assembly.GetManifestResourceNames();
            }

            _schema = schema;
        }
        #endregion

        #region Public Properties
        public CaseFolding CaseFolding {
            get {
                return _caseFolding;
            }
            set {
                _caseFolding = value;
            }
        }
        /// <summary>
        /// Stays null until Startup has run, and is replaced by a freshly opened stream on each
        /// Startup call.
        /// </summary>
        public Stream DtdStream {
            get {
                return _dtdStream;
            }
        }
        public bool IgnorePreTagContents {
            get {
                return _ignorePreTagContents;
            }
            set {
                _ignorePreTagContents = value;
            }
        }
        /// <summary>
        /// Created on first access; if a caller adds entries before parsing, Startup leaves the
        /// dictionary as it is and loads nothing.
        /// </summary>
        public Dictionary<string, Stream> MnemonicEntities {
            get {
                if (_mnemonicEntities == null) {
                    _mnemonicEntities = new Dictionary<string, Stream>();
                }
                return _mnemonicEntities;
            }
        }
        public bool PrettyHtml {
            get {
                return _prettyHtml;
            }
            set {
                _prettyHtml = value;
            }
        }
        public DtdSchema Schema {
            get {
                return _schema;
            }
            set {
                _schema = value;
            }
        }
        #endregion

        /// <summary>
        /// Startup must run before the reader is built, because the reader takes DtdStream and
        /// MnemonicEntities. If the reader throws, Success is false and Source falls back to the
        /// input. In both cases, pre placeholders are restored at the end.
        /// </summary>
        public ParsedSourceContent ParseHtml(string source) {
            Startup();

            if (IgnorePreTagContents) {
                source = PreTagExtract(source);
            }

            ParsedSourceContent result = new ParsedSourceContent();
            result.Success = true;
            using (SgmlReader sgmlReader = new SgmlReader(DtdStream, MnemonicEntities)) {
                sgmlReader.SystemLiteral = string.Empty;
                using (TextReader textReader = new StringReader(source)) {
                    sgmlReader.InputStream =
                        textReader;

                    sgmlReader.CaseFolding = _caseFolding;
                    sgmlReader.DocType = "html";
                    sgmlReader.FormatHtml = PrettyHtml;

                    try {
                        result.Source = sgmlReader.ReadOuterXml();
                    }
                    catch (System.Exception) {
                        // The fallback is the text after pre extraction, so the PreTagAppend call
                        // below still restores the saved blocks.
                        result.Success = false;
                        result.Source = source;
                    }
                }

                // Set on both the success and failure paths, from whatever the reader logged.
                result.FailureMessage = sgmlReader.ErrorLog.ToString();
                sgmlReader.ErrorLog.Close();
            }

            result.Source = PreTagAppend(result.Source);

            return result;
        }

        /// <summary>
        /// Any schema other than Frameset or Transitional, including Strict, uses the strict DTD.
        /// </summary>
        internal void Startup() {
            string name = "xhtml1-strict.dtd";
            switch (Schema) {
                case DtdSchema.XhtmlFrameset:
                    name = "xhtml1-frameset.dtd";
                    break;
                case DtdSchema.XhtmlTransitional:
                    name = "xhtml1-transitional.dtd";
                    break;
            }

            // The resource name is the DTD file name under dtdFolder, for example
            // "Daltevo.Resources.Dtd.xhtml1-strict.dtd".
            _dtdStream = typeof(HtmlDtdParser).Assembly.GetManifestResourceStream(
                Helper.GetManifestResourceName(string.Format(dtdFolder, name), _manifestResourceNamesCache));


            // Entity streams are opened only while the dictionary is empty, so later calls reuse
            // the same stream objects.
            if (MnemonicEntities.Count == 0) {
                string[] items = new string[] {
                    "xhtml-lat1.ent",
                    "xhtml-special.ent",
                    "xhtml-symbol.ent"
                };

                foreach (string item in items) {
                    Stream st = typeof(HtmlDtdParser).Assembly.GetManifestResourceStream(
                        Helper.GetManifestResourceName(string.Format(dtdFolder, item),
                        _manifestResourceNamesCache));

                    MnemonicEntities.Add(item, st);
                }
            }
        }

        /// <summary>
        /// Before each block is restored, the listed tag prefixes inside it are lowercased,
        /// ignoring case. For example, "&lt;PRE&gt;a&lt;BR&gt;b&lt;/PRE&gt;" comes back as
        /// "&lt;pre&gt;a&lt;br&gt;b&lt;/pre&gt;". With no prior extraction, the html is returned
        /// unchanged.
        /// </summary>
        private string PreTagAppend(string html) {
            if (_replacementTagsList == null) {
                return html;
            }

            string[] reservedTags = new string[] { "<PRE", "</PRE>", "<SPAN", "</SPAN>", "<BR" };

            foreach (KeyValuePair<string, string> kvp in _replacementTagsList) {
                string replacementValueTags = kvp.Value;
                foreach (string reservedTag in reservedTags) {
                    replacementValueTags = Regex.Replace(
                        replacementValueTags,
                        Regex.Escape(reservedTag),
                        reservedTag.ToLower(),
                        RegexOptions.IgnoreCase);
                }

                // Replaces every occurrence of the placeholder, not just the first.
                html = html.Replace(kvp.Key, replacementValueTags);
            }

            return html;
        }

        /// <summary>
        /// Finds "&lt;pre" and the next "&lt;/pre&gt;" without regard to case, saves that span, and
        /// swaps it for a numbered div. For "x&lt;pre&gt;a&lt;/pre&gt;y", start is 1 and stop is 7,
        /// so the span length is 7+6-1=12 ("&lt;pre&gt;a&lt;/pre&gt;"), and the result is "x"
        /// followed by the div with id typpsreplacedpre-0, then "y".
        /// </summary>
        private string PreTagExtract(string html) {
            _replacementTagsList = new Dictionary<string, string>();

            int count = 0;
            int startPosition = html.IndexOf("<pre", System.StringComparison.OrdinalIgnoreCase);
            string replaceDiv = "<div id=\"typpsreplacedpre-{0}\"></div>";

            while (startPosition != -1) {
                int stopPosition =
                    html.IndexOf("</pre>", startPosition, System.StringComparison.OrdinalIgnoreCase);

                if (stopPosition != -1) {
                    string key = string.Format(replaceDiv, count);
                    // The 6 covers the length of "</pre>", so the closing tag is kept in the saved
                    // span.
                    string value = html.Substring(startPosition, stopPosition + 6 - startPosition);
                    // Only the exact lowercase "<br>" is rewritten; other spellings are left for
                    // PreTagAppend to lowercase.
                    _replacementTagsList.Add(key, value.Replace("<br>", "<br />"));
                    // Identical blocks elsewhere in the text are all replaced by this same
                    // placeholder. The placeholder contains no "<pre", so searching again from the
                    // start finds the next block.
                    html = html.Replace(value, key);
                    count++;
                }

                // The loop stops at the first "<pre" that has no "</pre>" after it, and that
                // opening tag stays in the text.
                startPosition = html.IndexOf("<pre", System.StringComparison.OrdinalIgnoreCase);
                if (startPosition != -1) {
                    stopPosition = html.IndexOf("</pre>", startPosition, System.StringComparison.OrdinalIgnoreCase);
                    if (stopPosition == -1) {
                        startPosition = -1;
                    }
                }
            }

            return html;
        }
    }

    /// <summary>
    /// Result of ParseHtml. Success is false only when the reader threw, and Source holds either
    /// the converted markup or the input.
    /// </summary>
    public class ParsedSourceContent {
        public string FailureMessage {
            get;
            set;
        }
        public string Source {
            get;
            set;
        }
        public bool Success {
            get;
            set;
        }
    }
}
