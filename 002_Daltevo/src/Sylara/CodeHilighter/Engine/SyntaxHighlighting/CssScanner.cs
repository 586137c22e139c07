using System.Drawing;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// Outside braces every name (selectors, and whatever else stands there) is Brown; inside
    /// them a name is a property (Red), and what follows its ':' up to ';' or '}' is the value
    /// (Blue). '.', '#', quotes and the like stay plain.
    /// </summary>
    public class CssScanner : ScannerBase
    {
        private NodeBase nameNode = new NodeBase();
        private NodeBase propertyNode = new NodeBase();
        private CssAttributeValueNode valueNode = new CssAttributeValueNode();
        private bool inBlock;

        public CssScanner(TokenizerBase tokenizer, OccurrenceCollection scannerResult)
            : base(tokenizer, scannerResult)
        {
            nameNode.ForeColor = Color.Brown;
            propertyNode.ForeColor = Color.Red;
            valueNode.ForeColor = Color.Blue;
        }

        protected override bool Match()
        {
            string source = Tokenizer.Source;
            int start = Tokenizer.Position;
            char c = source[start];

            // Braces only switch the state; they are left to the Child and stay plain.
            if (c == '{' || c == '}')
            {
                inBlock = c == '{';
                return false;
            }

            if (inBlock && c == ':')
            {
                int first = start + 1;
                while (first < source.Length && char.IsWhiteSpace(source[first]))
                {
                    first++;
                }
                int end = first;
                while (end < source.Length && source[end] != ';' && source[end] != '}')
                {
                    end++;
                }
                int last = end;
                while (last > first && char.IsWhiteSpace(source[last - 1]))
                {
                    last--;
                }
                if (last > first)
                {
                    AddOccurrence(first, last - first, valueNode);
                }
                Tokenizer.Position = end;
                return true;
            }

            if (IsNameChar(c) && (start == 0 || !IsNameChar(source[start - 1])))
            {
                int end = start;
                while (end < source.Length && IsNameChar(source[end]))
                {
                    end++;
                }
                AddOccurrence(start, end - start, inBlock ? propertyNode : nameNode);
                Tokenizer.Position = end;
                return true;
            }
            return false;
        }

        private static bool IsNameChar(char c)
        {
            return IsWordChar(c) || c == '-';
        }
    }
}
