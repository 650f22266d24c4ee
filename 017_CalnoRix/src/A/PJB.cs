/*
 * Extension checks on path strings, each returning false for null.
 */
using System;
using System.Text.RegularExpressions;

namespace A
{
    internal static class PJB
    {
        public static bool IsValidLocalOrUncPath(this string path)
        {
            // Accepts a drive letter or \\server\share prefix, then backslash-separated word
            // folders, ending in a segment of at least two characters.
            return path != null && Regex.IsMatch(path, "^(?:[a-zA-Z]\\:|\\\\\\\\[\\w\\.]+\\\\[\\w.$]+)\\\\(?:[\\w]+\\\\)*\\w([\\w.])+$");
        }

        public static bool IsUncPath(this string path)
        {
            Uri uri;
            // True only for strings that parse as absolute URIs with a UNC form.
            return path != null && Uri.TryCreate(path, UriKind.Absolute, out uri) && uri.IsUnc;
        }
    }
}
