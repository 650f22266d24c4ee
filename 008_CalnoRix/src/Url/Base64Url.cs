using System;
using System.Text;

namespace CalnoRix.Url
{
    /// <summary>
    /// BASE64 encoding of URL
    /// </summary>
    public class Base64Url
    {
        /// <summary>
        /// Converts a standard base64 to a base64 for url. Uses - instead of +, 
        /// _ instead of /, deletes trailing '='.
        /// </summary>
        /// <returns>base64 without '/' or '+' or '=' at the end</returns>
        public static string ToBase64ForUrlString(byte[] input)
        {
            // Trailing '=' padding is dropped so the text can sit in a URL; the decoder restores
            // it from the length.
            StringBuilder base64 = new StringBuilder(Convert.ToBase64String(input).TrimEnd('='));
            base64.Replace('+', '-');
            base64.Replace('/', '_');
            return base64.ToString();
        }

        /// <summary>
        /// Converts an url base64 to normal base64. Adds padding ("=" at the end) if required.
        /// </summary>
        /// <returns>normal base64</returns>
        public static byte[] FromBase64ForUrlString(string base64ForUrlInput)
        {
            // pad base64 to multiple of 4
            int padding = (base64ForUrlInput.Length % 4 == 0) ? 0 : (4 - base64ForUrlInput.Length % 4);
            // Example: 22 characters gives 22 % 4 = 2, so 2 '=' are added for a length of 24. A
            // remainder of 1 can never come from valid base64, so FromBase64String throws on it.
            StringBuilder base64 = new StringBuilder(base64ForUrlInput, base64ForUrlInput.Length + padding);
            base64.Append("".PadRight(padding, '='));

            // Reverses the encoder's substitution, so input that already holds '+' or '/' still
            // decodes.
            base64.Replace('-', '+');
            base64.Replace('_', '/');

            return Convert.FromBase64String(base64.ToString());
        }
    }
}
