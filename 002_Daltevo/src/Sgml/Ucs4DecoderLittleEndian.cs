/*
 * Decodes four-byte UCS-4 units into chars, with the first byte of each unit as the most
 * significant. Any trailing partial unit is skipped.
 */
using System;

namespace Sgml {
    internal class Ucs4DecoderLittleEndian : Ucs4Decoder {

        internal override int GetFullChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex) {
			// byteCount now marks the end index of the input rather than its length.
			byteCount += byteIndex;
			int bytePosition = byteIndex;
			int charPosition = charIndex;
			while (bytePosition + 3 < byteCount) {
                // For bytes 00 00 00 41, this gives 0x41, so it writes 'A'.
                uint chr = ((uint)bytes[bytePosition] << 24) | ((uint)bytes[bytePosition + 1] << 16) | ((uint)bytes[bytePosition + 2] << 8) | (uint)bytes[bytePosition + 3];
                // Values above 0x10FFFF fall outside Unicode and are rejected.
                if (chr > 0x10FFFFu) {
                    throw new Exception("Invalid character 0x" + chr.ToString("x") + " in encoding");
                }
                // Code points above 0xFFFF advance the output by two char positions.
                if (chr > 0xFFFFu) {
                    chars[charPosition] = UnicodeToUTF16(chr);
                    charPosition++;
                } else {
                    // 55296 is 0xD800, so this rejects the surrogate range D800 to DFFF.
                    if (chr >= 55296 && chr <= 0xdfff) {
                        throw new Exception("Invalid character 0x" + chr.ToString("x") + " in encoding");
                    }
                    chars[charPosition] = (char)chr;
                }
                charPosition++;
                bytePosition += 4;
            }

            // Returns the number of char positions written or advanced past.
            return (charPosition - charIndex);
        }
    }
}
