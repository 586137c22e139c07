/*
 * Shared test helpers: one opens a named embedded resource from the assembly that defines the
 * given type, the other deletes every run of whitespace.
 */
using System;
using System.IO;

namespace Daltevo.Tests
{
    public static class Helper
    {
        public static Stream GetResourceByName(Type t, string resourcePath)
        {
            return t.Assembly.GetManifestResourceStream(resourcePath);
        }

        public static string TrimAllWhiteSpace(string text)
        {
            return System.Text.RegularExpressions.Regex.Replace(text, @"\s+", "");
        }
        

    }
}
