namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// Shared part of the scanners: the tokenizer and result they work on, and the hand-over to
    /// the Child.
    /// </summary>
    public abstract class ScannerBase : IScanner
    {
        private TokenizerBase tokenizer;
        private OccurrenceCollection scannerResult;
        private IScanner child;

        protected ScannerBase(TokenizerBase tokenizer, OccurrenceCollection scannerResult)
        {
            this.tokenizer = tokenizer;
            this.scannerResult = scannerResult;
        }

        public string ID
        {
            get { return GetType().Name; }
        }

        public IScanner Child
        {
            get { return child; }
            set { child = value; }
        }

        protected TokenizerBase Tokenizer
        {
            get { return tokenizer; }
        }

        public bool Scan()
        {
            if (Match())
            {
                return true;
            }
            return child != null && child.Scan();
        }

        /// <summary>
        /// Does this scanner's own work at the tokenizer's position, as described for Scan.
        /// </summary>
        protected abstract bool Match();

        protected void AddOccurrence(int start, int length, INode node)
        {
            scannerResult.Add(new Occurrence(start, length, node));
        }

        protected static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }
    }
}
