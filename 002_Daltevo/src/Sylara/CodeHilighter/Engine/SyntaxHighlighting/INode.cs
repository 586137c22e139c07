namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// Marks the object an Occurrence points at; the parser decides how to render it.
    /// </summary>
    public interface INode
    {
    }
}
