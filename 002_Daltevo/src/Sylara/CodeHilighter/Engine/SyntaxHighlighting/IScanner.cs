namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// A scanner looks at the tokenizer's position; what it does not recognise there it hands to
    /// its Child, so scanners form a chain in order of precedence.
    /// </summary>
    public interface IScanner
    {
        string ID { get; }

        IScanner Child { get; set; }

        /// <summary>
        /// Adds the occurrences found at the tokenizer's position and moves the tokenizer past
        /// them. Returns false, without moving, when neither this scanner nor its children
        /// recognise anything there.
        /// </summary>
        bool Scan();
    }
}
