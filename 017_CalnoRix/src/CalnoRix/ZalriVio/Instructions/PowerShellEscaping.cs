namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Used on every admin address and name put into the broker commands below.
    /// </summary>
    internal static class PowerShellEscaping
    {
        // Escapes a value so it stays literal inside a double-quoted PowerShell string.
        public static string EscapeForDoubleQuotes(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // The backtick is doubled first so that the escapes added after it are not escaped a
            // second time. Typographic quotes are escaped too, as PowerShell treats them as
            // quotes.
            return value.Replace("`", "``")
                .Replace("\"", "`\"")
                .Replace("\u201C", "`\u201C")
                .Replace("\u201D", "`\u201D")
                .Replace("\u201E", "`\u201E")
                .Replace("$", "`$");
        }
    }
}
