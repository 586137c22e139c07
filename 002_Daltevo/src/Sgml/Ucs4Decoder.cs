using System;

namespace Sgml
{
    /// <summary>
    /// Base of the two UCS-4 decoders, which turn whole four-byte groups into chars.
    /// </summary>
    internal abstract class Ucs4Decoder
    {
        internal abstract int GetFullChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex);

        /// <summary>
        /// Returns the high surrogate of a code point above U+FFFF. The decoders step over the
        /// next slot, which would hold the low surrogate, without writing it.
        /// </summary>
        internal char UnicodeToUTF16(uint code)
        {
            return (char)((code - 0x10000) / 0x400 + 0xD800);
        }
    }
}
