/*
 * Highlighter that builds no scanner. It records the tokenizer and occurrence collection it is
 * given so that callers can read them back through two getters, and Create returns a copy sharing
 * the same parser.
 */
namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    public class ConfiguredHighlighter : HighlighterBase
    {
        public ConfiguredHighlighter(IParser parser) : base(parser) { }

        /// <summary>
        /// Stores both arguments and returns null in place of a scanner.
        /// </summary>
        public override IScanner BuildEntryPointScanner(TokenizerBase tokenizer, OccurrenceCollection scannerResult)
        {
            this.Tokenizer = tokenizer;
            this.ScannerResult = scannerResult;
            return null;
        }

        /// <summary>
        /// The new instance shares this Parser.
        /// </summary>
        public override HighlighterBase Create()
        {
            return new ConfiguredHighlighter(this.Parser);
        }

        public  OccurrenceCollection GetScannerResult()
        {
            return this.ScannerResult;
        }

        public  TokenizerBase GetTokenizer()
        {
            return this.Tokenizer;
        }

}
}
