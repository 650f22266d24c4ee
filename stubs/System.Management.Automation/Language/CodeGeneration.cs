// Stands in for CodeGeneration of System.Management.Automation.Language: the escaping that puts a
// value inside a single-quoted string of a script.
using System.Text;

namespace System.Management.Automation.Language
{
    public static class CodeGeneration
    {
        /// <summary>
        /// Doubles each single quote (the straight one and the typographic ones PowerShell also
        /// reads as quotes).
        /// </summary>
        public static string EscapeSingleQuotedStringContent(string value)
        {
            var escaped = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                escaped.Append(c);
                if (c == '\'' || c == '\u2018' || c == '\u2019' || c == '\u201a' || c == '\u201b')
                    escaped.Append(c);
            }
            return escaped.ToString();
        }
    }
}
