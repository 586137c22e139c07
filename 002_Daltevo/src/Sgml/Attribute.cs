/*
 * Holds one attribute as parsed: its name, quote character and literal text, plus an optional link
 * to its DTD declaration, which supplies a value when no literal was given.
 */
using System;

namespace Sgml {
    internal class Attribute
    {
        internal AttDef DtdType;
        internal string literalValue;
        internal string Name;
        internal char QuoteChar;

        public bool IsDefault
        {
            get
            {
                return literalValue == null;
            }
        }

        public string Value
        {
            get
            {
                // The literal text wins, then the declaration's default, and otherwise null;
                // IsDefault is true exactly when there is no literal.
                if (literalValue != null)
                {
                    return literalValue;
                }
                if (DtdType != null)
                {
                    return DtdType.Default;
                }
                return null;
            }
            set
            {
                literalValue = value;
            }
        }

        /// <summary>
        /// Clears DtdType so that a refilled instance does not keep the previous attribute's
        /// declared default.
        /// </summary>
        public void Reset(string name, string value, char quote)
        {
            Name = name;
            literalValue = value;
            QuoteChar = quote;
            DtdType = null;
        }
    }
}
