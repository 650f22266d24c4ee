using System;
using System.Net;

namespace CalnoRix.WebServices.Security
{
    public class InputValidator
    {
        /// <summary>
        /// Validates an IP address; can deny raw IP Addresses.
        /// </summary>
        /// <param name="ipAddress">The IP address to evaluate.</param>
        /// <param name="acceptRawIntegers">Indicates whether integers can be parsed as IP address.</param>
        /// <returns>Returns true if the IP is correct; otherwise false.</returns>
        public static bool ValidateIPAddress(string ipAddress, bool acceptRawIntegers = true)
        {
            // Null and empty text are rejected before any parsing.
            if (string.IsNullOrEmpty(ipAddress))

                return false;

            // IPAddress.TryParse also accepts forms such as a bare integer or fewer than four
            // parts, and IPv6 text.
            if (acceptRawIntegers)

                return IPAddress.TryParse(ipAddress, out IPAddress _);

            // The strict path takes only dotted IPv4 with exactly four parts, each 0 to 255.
            var tokens = ipAddress.Split('.');

            if (tokens.Length != 4)

                return false;

            // int.TryParse allows leading zeros and surrounding whitespace, so "010" still passes
            // as 10.
            foreach (var token in tokens)

                if (!int.TryParse(token, out int intValue) || intValue < 0 || intValue >= 256)
                    return false;

            return true;
        }
    }
}
