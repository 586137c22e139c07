namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// The one place that holds the highlighters, looked up by Name. They come without a parser;
    /// the caller sets one before Parse.
    /// </summary>
    public class Register
    {
        private static readonly Register instance = new Register();
        private HighlighterCollection highlighters;

        private Register()
        {
            highlighters = new HighlighterCollection();
            highlighters.Add(new ASPXHighlighter());
            highlighters.Add(new CSharpHighlighter());
            highlighters.Add(new CSSHighlighter());
            highlighters.Add(new XMLHighlighter());
            highlighters.Add(new PythonHighlighter());
        }

        public static Register Instance
        {
            get { return instance; }
        }

        public HighlighterCollection Highlighters
        {
            get { return highlighters; }
        }
    }
}
