/*
 * Compares two strings for equality under the invariant culture, ignoring case.
 */
using System;
using System.Globalization;

namespace Sgml {
    internal class StringUtilities {
        public static bool EqualsIgnoreCase(string a, string b) {
            return String.Compare(a, b, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) == 0;
        }
    }

}
