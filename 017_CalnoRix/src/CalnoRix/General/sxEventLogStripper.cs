using System.Text.RegularExpressions;

namespace CalnoRix.General
{
    /// <summary>
    /// Rebuilds the text of an event-log entry from its raw message and its insertion strings.
    /// </summary>
    public static class sxEventLogStripper
    {
        static readonly Regex s_Placeholder = new Regex(@"%(\d+)");

        /// <summary>
        /// The insertion strings come serialized in one string, separated by tabs. Each %n of the
        /// raw message (1-based) is replaced by the n-th string; a %n with no string stays as it
        /// is. A null raw message gives null, and no insertion strings give the raw message.
        /// </summary>
        public static string BuildEvnetLogMessageEx(string insertionStrings, string rawMessage)
        {
            if (rawMessage == null || string.IsNullOrEmpty(insertionStrings))
                return rawMessage;

            string[] parts = insertionStrings.Split('\t');
            return s_Placeholder.Replace(rawMessage, m =>
            {
                int n;
                return int.TryParse(m.Groups[1].Value, out n) && n >= 1 && n <= parts.Length ? parts[n - 1] : m.Value;
            });
        }
    }
}
