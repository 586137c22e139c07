using System.Collections.Generic;
using System.Drawing;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// Base of the language highlighters. Parse runs the scanner chain that BuildEntryPointScanner
    /// returns over the source and hands what it found to the Parser.
    /// </summary>
    public abstract class HighlighterBase
    {
        private string name;
        private string fullName;
        private List<string> tagValues = new List<string>();
        private List<string> fileExtensions = new List<string>();
        private TokenizerBase tokenizer;
        private OccurrenceCollection scannerResult;
        private IParser parser;

        protected HighlighterBase(IParser parser)
        {
            this.parser = parser;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }

        public List<string> TagValues
        {
            get { return tagValues; }
        }

        public List<string> FileExtensions
        {
            get { return fileExtensions; }
        }

        protected TokenizerBase Tokenizer
        {
            get { return tokenizer; }
            set { tokenizer = value; }
        }

        protected OccurrenceCollection ScannerResult
        {
            get { return scannerResult; }
            set { scannerResult = value; }
        }

        public IParser Parser
        {
            get { return parser; }
            set { parser = value; }
        }

        /// <summary>
        /// Keeps the tokenizer and result for the scanners and returns the first scanner of the
        /// chain; by default the word scanner alone.
        /// </summary>
        public virtual IScanner BuildEntryPointScanner(TokenizerBase tokenizer, OccurrenceCollection scannerResult)
        {
            Tokenizer = tokenizer;
            ScannerResult = scannerResult;
            return BuildWordScanner();
        }

        public abstract HighlighterBase Create();

        /// <summary>
        /// The scanner of the language's keywords; none by default.
        /// </summary>
        protected virtual IScanner BuildWordScanner()
        {
            return null;
        }

        /// <summary>
        /// A scanner of "/* */" comment blocks, in Green.
        /// </summary>
        protected IScanner BuildCommentBlockScanner()
        {
            CommentBlockNode node = new CommentBlockNode();
            node.ForeColor = Color.Green;
            node.Entities.Add(new Entity("/*", "*/"));
            return new BlockScanner(Tokenizer, ScannerResult, node, node.Entities);
        }

        public string Parse(string source)
        {
            TokenizerBase sourceTokenizer = new SourceTokenizer(source);
            OccurrenceCollection result = new SortedOccurrenceCollection();
            IScanner scanner = BuildEntryPointScanner(sourceTokenizer, result);
            // Where no scanner recognises anything the character stays plain text.
            while (scanner != null && sourceTokenizer.Position < source.Length)
            {
                if (!scanner.Scan())
                {
                    sourceTokenizer.Position++;
                }
            }
            return Parser.Parse(source, result);
        }
    }
}
