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

        private static readonly Regex MailSuffix = new Regex(@"^[A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?(\.[A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?)+$", RegexOptions.Compiled);

        /// <summary>True when the text is a DNS domain name of the form example.com, the part of an
        /// address after the @.</summary>
        public static bool IsValidMailSuffix(string text)
        {
            return !string.IsNullOrEmpty(text) && MailSuffix.IsMatch(text.Trim());
        }
    }
}
