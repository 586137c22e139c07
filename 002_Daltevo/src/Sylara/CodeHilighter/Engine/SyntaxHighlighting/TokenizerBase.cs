namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// The source being scanned and the position the scanners have reached in it.
    /// </summary>
    public abstract class TokenizerBase
    {
        public abstract string Source { get; }

        public abstract int Position { get; set; }

        /// <summary>
        /// Tells whether the source continues with the given text at the current position
        /// (case-sensitive).
        /// </summary>
        public bool IsNext(string text)
        {
            return string.CompareOrdinal(Source, Position, text, 0, text.Length) == 0;
        }
    }
}
