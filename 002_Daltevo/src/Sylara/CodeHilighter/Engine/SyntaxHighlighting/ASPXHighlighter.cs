using System.Drawing;
using Sylara.CodeHilighter.Engine.PageParser;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// ASP.NET pages: the markup as XML, and the server blocks ("&lt;% %&gt;" and the like, see
    /// ServerSource) that the XML scanner does not take as tags, in Maroon.
    /// </summary>
    public class ASPXHighlighter : HighlighterBase
    {
        public ASPXHighlighter() : this(null) { }

        public ASPXHighlighter(IParser parser)
            : base(parser)
        {
            Name = "ASPX";
            FullName = "ASP.NET";
            TagValues.Add("aspx");
            FileExtensions.AddRange(new string[] { "aspx", "ascx", "master" });
        }

        public override IScanner BuildEntryPointScanner(TokenizerBase tokenizer, OccurrenceCollection scannerResult)
        {
            Tokenizer = tokenizer;
            ScannerResult = scannerResult;
            ASPXNode serverNode = new ASPXNode();
            serverNode.ForeColor = Color.Maroon;
            XmlScanner scanner = new XmlScanner(Tokenizer, ScannerResult);
            scanner.Child = new BlockScanner(Tokenizer, ScannerResult, serverNode, ServerSource.MetaTags);
            return scanner;
        }

        public override HighlighterBase Create()
        {
            return new ASPXHighlighter(Parser);
        }
    }
}
