namespace CalnoRix.General
{
    /// <summary>
    /// String helpers for text written to activity and export files.
    /// </summary>
    public static class sxFormatString
    {
        /// <summary>
        /// Replaces every character of the given code with the replacement character.
        /// </summary>
        public static string ReplaceAsciiChar(int asciiCode, char replacement, string value)
        {
            return value.Replace((char)asciiCode, replacement);
        }
    }
}
