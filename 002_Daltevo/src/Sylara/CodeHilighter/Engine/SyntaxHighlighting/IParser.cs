namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// Turns a source and the occurrences its scanners found into marked-up text.
    /// </summary>
    public interface IParser
    {
        string Parse(string source, OccurrenceCollection scannerResult);
    }
}
