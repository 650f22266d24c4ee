using System.Text.RegularExpressions;

namespace CalnoRix.General
{
    /// <summary>
    /// Regular expression checks shared by the console and the engine.
    /// </summary>
    public static class sxCommonRegex
    {
        private static readonly Regex EmailAddress = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        /// <summary>True when the text is one address of the form name@domain.suffix.</summary>
        public static bool IsValidEmailAddress(string text)
        {
            return !string.IsNullOrEmpty(text) && EmailAddress.IsMatch(text.Trim());
        }
    }
}
