namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// Tokenizer over a source string, starting at its first character.
    /// </summary>
    public class SourceTokenizer : TokenizerBase
    {
        private string source;
        private int position;

        public SourceTokenizer(string source)
        {
            this.source = source;
        }

        public override string Source
        {
            get { return source; }
        }

        public override int Position
        {
            get { return position; }
            set { position = value; }
        }
    }
}
