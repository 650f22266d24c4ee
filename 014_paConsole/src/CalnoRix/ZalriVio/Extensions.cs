using System.Linq;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// String helpers for matching names typed by the user with names of the schema.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The text with every white-space character taken out, so "Host Name" matches "HostName".
        /// </summary>
        public static string RemoveWhitespace(string text)
        {
            return new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }
}
