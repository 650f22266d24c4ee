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

        /// <summary>
        /// Puts a space before every capital letter but the first: "DestinationHostUnreachable"
        /// gives "Destination Host Unreachable".
        /// </summary>
        public static string AddSpaceBeforeCapital(string value)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length * 2);
            for (int i = 0; i < value.Length; i++)
            {
                if (i > 0 && char.IsUpper(value[i]))
                    sb.Append(' ');
                sb.Append(value[i]);
            }
            return sb.ToString();
        }
    }
}
