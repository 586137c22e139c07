using System;
using System.Collections.Generic;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// Finds blocks that run from one of the entities' Start to its End, both included: comment
    /// blocks, strings, server blocks. The first entity whose Start stands at the position wins,
    /// so a longer Start must come before a shorter one it begins with. A block with no End runs
    /// to the end of the source.
    /// </summary>
    public class BlockScanner : ScannerBase
    {
        private INode node;
        private IList<Entity> entities;
        private char escapeChar;

        public BlockScanner(TokenizerBase tokenizer, OccurrenceCollection scannerResult, INode node, IList<Entity> entities)
            : base(tokenizer, scannerResult)
        {
            this.node = node;
            this.entities = entities;
        }

        /// <summary>
        /// A character that makes the next one not count as (part of) the End, e.g. '\\' for the
        /// quotes of C# strings. '\0', the default, means none.
        /// </summary>
        public char EscapeChar
        {
            get { return escapeChar; }
            set { escapeChar = value; }
        }

        protected override bool Match()
        {
            string source = Tokenizer.Source;
            int start = Tokenizer.Position;
            foreach (Entity entity in entities)
            {
                if (!Tokenizer.IsNext(entity.Start))
                {
                    continue;
                }

                int end = start + entity.Start.Length;
                while (end < source.Length && string.CompareOrdinal(source, end, entity.End, 0, entity.End.Length) != 0)
                {
                    end += (escapeChar != '\0' && source[end] == escapeChar) ? 2 : 1;
                }
                end = Math.Min(end + entity.End.Length, source.Length);

                AddOccurrence(start, end - start, node);
                Tokenizer.Position = end;
                return true;
            }
            return false;
        }
    }
}
