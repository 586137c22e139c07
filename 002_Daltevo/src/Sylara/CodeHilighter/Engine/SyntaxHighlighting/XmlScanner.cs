using System.Drawing;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// Finds comments and tags. In a tag the brackets ("&lt;", "&lt;/", "&lt;?", "&lt;!", "&gt;",
    /// "/&gt;", "?&gt;") are Blue, the tag name Brown, attribute names Red and attribute values,
    /// quotes included, Blue; '=' and whitespace stay plain. A '&lt;' that no name follows is
    /// text, and so is everything between tags.
    /// </summary>
    public class XmlScanner : ScannerBase
    {
        private XmlSpecialCharNode bracketNode = new XmlSpecialCharNode();
        private XmlTagNode tagNode = new XmlTagNode();
        private NodeBase attributeNode = new NodeBase();
        private XmlAttributeValueNode valueNode = new XmlAttributeValueNode();
        private XmlCommentNode commentNode = new XmlCommentNode();

        public XmlScanner(TokenizerBase tokenizer, OccurrenceCollection scannerResult)
            : base(tokenizer, scannerResult)
        {
            bracketNode.ForeColor = Color.Blue;
            tagNode.ForeColor = Color.Brown;
            attributeNode.ForeColor = Color.Red;
            valueNode.ForeColor = Color.Blue;
            commentNode.ForeColor = Color.Green;
        }

        protected override bool Match()
        {
            string source = Tokenizer.Source;
            int position = Tokenizer.Position;

            // Tried before tags, because after "<!" a '-' starts no name and the comment would
            // otherwise be taken as text.
            if (Tokenizer.IsNext("<!--"))
            {
                // Searching from after "<!--" keeps "<!-->" from closing itself; an unclosed
                // comment runs to the end of the source.
                int close = source.IndexOf("-->", position + 4);
                // For "<!--a-->" at 0, "-->" is found at 5, so close is 8 and the comment is 8
                // characters long.
                close = close < 0 ? source.Length : close + 3;
                AddOccurrence(position, close - position, commentNode);
                Tokenizer.Position = close;
                return true;
            }

            if (source[position] != '<')
            {
                return false;
            }
            int open = position + 1;
            // At most one of '/', '?' or '!' joins the bracket, so "<//a" has no name and is text.
            if (open < source.Length && (source[open] == '/' || source[open] == '?' || source[open] == '!'))
            {
                open++;
            }
            int nameEnd = ReadName(source, open);
            // Nothing is added and Position stays, so the '<' is left as text.
            if (nameEnd == open)
            {
                return false;
            }
            // For "</div>" the bracket is "</" at 0, length 2, and the name "div" follows at 2,
            // length 3.
            AddOccurrence(position, open - position, bracketNode);
            AddOccurrence(open, nameEnd - open, tagNode);

            position = nameEnd;
            // Without a closing '>' the tag runs to the end of the source.
            while (position < source.Length)
            {
                char c = source[position];
                if (c == '>')
                {
                    AddOccurrence(position, 1, bracketNode);
                    position++;
                    break;
                }
                // A '/' or '?' not followed by '>' is skipped as plain text below.
                if ((c == '/' || c == '?') && position + 1 < source.Length && source[position + 1] == '>')
                {
                    AddOccurrence(position, 2, bracketNode);
                    position += 2;
                    break;
                }
                if (c == '=')
                {
                    position++;
                    while (position < source.Length && char.IsWhiteSpace(source[position]))
                    {
                        position++;
                    }
                    // Whitespace after '=' stays plain, and the value starts at the first other
                    // character.
                    position = ReadValue(source, position);
                    continue;
                }
                int end = ReadName(source, position);
                if (end > position)
                {
                    AddOccurrence(position, end - position, attributeNode);
                    position = end;
                    continue;
                }
                // Whitespace, stray quotes and any other character that starts no name are passed
                // over uncoloured.
                position++;
            }
            Tokenizer.Position = position;
            return true;
        }

        /// <summary>
        /// Adds the attribute value at position, quoted or not, and returns where it ends.
        /// </summary>
        private int ReadValue(string source, int position)
        {
            int end = position;
            if (end < source.Length && (source[end] == '"' || source[end] == '\''))
            {
                // Only the same quote closes the value, so a '>' inside it stays part of it; an
                // unclosed quote runs to the end of the source.
                end = source.IndexOf(source[position], position + 1);
                end = end < 0 ? source.Length : end + 1;
            }
            else
            {
                // An unquoted value ends at whitespace or '>', so in "a=b/>" the value is "b/" and
                // the '>' alone is the bracket.
                while (end < source.Length && !char.IsWhiteSpace(source[end]) && source[end] != '>')
                {
                    end++;
                }
            }
            // An '=' right before '>' or the end gives an empty value, which adds nothing.
            if (end > position)
            {
                AddOccurrence(position, end - position, valueNode);
            }
            return end;
        }

        /// <summary>
        /// Returns the end of the name at position, or position when no name starts there.
        /// </summary>
        private static int ReadName(string source, int position)
        {
            // A name starts with a letter, '_' or ':'; digits, '-' and '.' count only after the
            // first character.
            if (position >= source.Length || !(char.IsLetter(source[position]) || source[position] == '_' || source[position] == ':'))
            {
                return position;
            }
            int end = position + 1;
            while (end < source.Length && (IsWordChar(source[end]) || source[end] == ':' || source[end] == '-' || source[end] == '.'))
            {
                end++;
            }
            return end;
        }
    }
}
