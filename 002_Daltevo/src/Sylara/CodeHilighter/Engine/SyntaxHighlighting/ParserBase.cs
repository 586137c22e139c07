using System;
using System.Collections.Generic;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// Base class for all syntax parsers
    /// </summary>
    public abstract class ParserBase : IParser
    {
        /// <summary>
        /// Processes the single token based on the token's type.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="node">The node.</param>
        /// <returns></returns>
        protected abstract string ParseToken(String token, INode node);

        /// <summary>
        /// Parses the specified source with syntax markup.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="scannerResult">The scanner result collection.</param>
        /// <returns></returns>
         
        public virtual string Parse(string source, OccurrenceCollection scannerResult)
        {
            string sb;
            // Works from the last occurrence back to the first. Inserting markup changes the
            // string's length only after the replaced token, so the Start offsets of earlier
            // occurrences stay valid. This relies on occurrences being sorted by Start and not
            // overlapping. For example, with tokens at 0 and 10, rewriting the one at 10 first
            // leaves offset 0 correct.
            for (int i = scannerResult.Count-1; i >=0; i--)
            {
                sb = ParseToken(source.Substring(scannerResult[i].Start, scannerResult[i].Length), scannerResult[i].Node);
                source = source.Remove(scannerResult[i].Start, scannerResult[i].Length).Insert(scannerResult[i].Start, sb);
            }
            return source;
        }
    }
}
