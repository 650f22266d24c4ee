// Stands in for WildcardPattern of System.Management.Automation: a name pattern with * (any run of
// characters), ? (one character), [...] (one character of a set or range) and ` (escapes the next
// character), matched against the whole text.
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management.Automation
{
    [Flags]
    public enum WildcardOptions
    {
        None = 0,
        Compiled = 1,
        IgnoreCase = 2,
        CultureInvariant = 4,
    }

    public sealed class WildcardPattern
    {
        private readonly Regex _regex;

        public WildcardPattern(string pattern, WildcardOptions options)
        {
            var regex = new StringBuilder("^");
            for (var i = 0; i < pattern.Length; i++)
            {
                var c = pattern[i];
                if (c == '`' && i + 1 < pattern.Length)
                    regex.Append(Regex.Escape(pattern[++i].ToString()));
                else if (c == '*')
                    regex.Append(".*");
                else if (c == '?')
                    regex.Append('.');
                else if (c == '[' && pattern.IndexOf(']', i + 1) > i + 1)
                {
                    var end = pattern.IndexOf(']', i + 1);
                    regex.Append('[').Append(pattern.Substring(i + 1, end - i - 1).Replace(@"\", @"\\").Replace("^", @"\^")).Append(']');
                    i = end;
                }
                else
                    regex.Append(Regex.Escape(c.ToString()));
            }
            regex.Append('$');
            _regex = new Regex(regex.ToString(),
                RegexOptions.Singleline | ((options & WildcardOptions.IgnoreCase) != 0 ? RegexOptions.IgnoreCase | RegexOptions.CultureInvariant : RegexOptions.None));
        }

        public bool IsMatch(string input) => input != null && _regex.IsMatch(input);
    }
}
