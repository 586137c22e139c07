using System;

namespace Sgml
{
    /// <summary>
    /// A text being read: the document, the DTD or a parameter entity of the DTD. Open starts it
    /// from the beginning, so a parameter entity is read anew at each reference; Parent is the
    /// entity that referenced it. LinePosition is the column of the next char to be read, counted
    /// from 1.
    /// </summary>
    internal class Entity
    {
        public const char EOF = (char)65535;

        public string Name;
        public bool IsInternal;
        public Entity Parent;
        public int Line;
        public int LinePosition;
        private string text;
        private int position;

        public Entity(string name, string text, bool isInternal)
        {
            Name = name;
            this.text = text;
            IsInternal = isInternal;
        }

        public void Open(Entity parent)
        {
            Parent = parent;
            position = 0;
            Line = 1;
            LinePosition = 1;
        }

        public char ReadChar()
        {
            if (position == text.Length)
            {
                return EOF;
            }
            char ch = text[position++];
            if (ch == '\n')
            {
                Line++;
                LinePosition = 1;
            }
            else
            {
                LinePosition++;
            }
            return ch;
        }

        /// <summary>
        /// For example "line 1, position 40 of internal entity '#document'".
        /// </summary>
        public string Context()
        {
            return string.Format("line {0}, position {1} of {2} entity '{3}'",
                Line, LinePosition, IsInternal ? "internal" : "external", Name);
        }

        public static bool IsNameChar(char ch)
        {
            return char.IsLetterOrDigit(ch) || ch == '.' || ch == '-' || ch == '_' || ch == ':';
        }
    }
}
