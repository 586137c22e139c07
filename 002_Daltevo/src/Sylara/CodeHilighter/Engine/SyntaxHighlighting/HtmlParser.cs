using System;
using System.Text;
using System.Web;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// Renders the source as HTML: each occurrence as a span in its node's colour, the text
    /// between them HTML-encoded.
    /// </summary>
    public class HtmlParser : ParserBase
    {
        private const string floatCss = @" style=""float:left;""";

        public HtmlParser()
        {
        }

        /// <summary>
        /// Unlike the base, which rewrites only the tokens, this also encodes the text between
        /// them, so the source shows as written.
        /// </summary>
        public override string Parse(string source, OccurrenceCollection scannerResult)
        {
            StringBuilder sb = new StringBuilder();
            int position = 0;
            for (int i = 0; i < scannerResult.Count; i++)
            {
                sb.Append(HttpUtility.HtmlEncode(source.Substring(position, scannerResult[i].Start - position)));
                sb.Append(ParseToken(source.Substring(scannerResult[i].Start, scannerResult[i].Length), scannerResult[i].Node));
                position = scannerResult[i].Start + scannerResult[i].Length;
            }
            sb.Append(HttpUtility.HtmlEncode(source.Substring(position)));
            return sb.ToString();
        }

        protected override string ParseToken(String token, INode node)
        {
            return string.Format("<span style=\"color:{0}\">{1}</span>", ((NodeBase)node).ForeColor.Name, HttpUtility.HtmlEncode(token));
        }

        /// <summary>
        /// Puts a column of line numbers, counted from 0, beside the parsed source. With inlineCss
        /// both columns float left, so no stylesheet is needed to set them side by side.
        /// </summary>
        public string CreateLineNumbering(string source, bool inlineCss)
        {
            int lines = source.Split('\n').Length;
            StringBuilder numbers = new StringBuilder();
            for (int i = 0; i < lines; i++)
            {
                if (i > 0)
                {
                    numbers.Append("<br/>");
                }
                numbers.AppendFormat("<span class=\"numbers\">{0}</span>", i);
            }

            string css = inlineCss ? floatCss : string.Empty;
            return string.Format("<div class=\"linenumber\"{0}>\r\n                <pre>{1}</pre>\r\n            </div>\r\n            <div class=\"linecontent\"{0}>\r\n                <pre>{2}</pre>\r\n            </div>", css, numbers, source);
        }
    }
}
