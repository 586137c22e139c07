using System;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// Finds whole words that one of the WordNodes lists; the first node that lists the word
    /// gives its colour.
    /// </summary>
    public class WordScanner : ScannerBase
    {
        private WordNode[] wordNodes = new WordNode[0];

        public WordScanner(TokenizerBase tokenizer, OccurrenceCollection scannerResult)
            : base(tokenizer, scannerResult)
        {
        }

        public WordNode[] WordNodes
        {
            get { return wordNodes; }
            set { wordNodes = value; }
        }

        protected override bool Match()
        {
            string source = Tokenizer.Source;
            int start = Tokenizer.Position;
            // Only the start of a word counts, so "Add" inside "AddHighlighter" is never a match.
            if (!IsWordChar(source[start]) || (start > 0 && IsWordChar(source[start - 1])))
            {
                return false;
            }

            int end = start;
            while (end < source.Length && IsWordChar(source[end]))
            {
                end++;
            }
            string word = source.Substring(start, end - start);

            foreach (WordNode node in wordNodes)
            {
                StringComparison comparison = node.IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                foreach (string entity in node.Entities)
                {
                    if (string.Equals(word, entity, comparison))
                    {
                        AddOccurrence(start, word.Length, node);
                        Tokenizer.Position = end;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
