/*
 * Registers a highlighter named "XML" that claims the "xml" tag value and the xml, html and htm
 * file extensions. It hands scanning to an XmlScanner built from the tokenizer and result
 * collection that it stores.
 */
namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    public class XMLHighlighter : HighlighterBase
    {
        public XMLHighlighter() : this( null ) {}

        public XMLHighlighter( IParser parser ) : base( parser )
        {
            this.Name = "XML";
            this.FullName = "XML";
            this.TagValues.AddRange( new string[] { "xml" } );
            this.FileExtensions.AddRange( new string[] { "xml", "html", "htm" } );
        }

        public override IScanner BuildEntryPointScanner( TokenizerBase tokenizer, OccurrenceCollection scannerResult )
        {
            // The tokenizer and result collection are stored first, because the scanner is built
            // from these same properties.
            this.Tokenizer = tokenizer;
            this.ScannerResult = scannerResult;
            XmlScanner result = new XmlScanner( this.Tokenizer, this.ScannerResult );
            return result;
        }

        public override HighlighterBase Create()
        {
            return new XMLHighlighter( this.Parser );
        }
    }
}
