/*
 * Joins a dictionary's pairs into a query string of key=value parts separated by '&', in
 * enumeration order, inserting keys and values verbatim.
 */
using System.Collections.Generic;
using System.Linq;

namespace AzureCloud.API.Extensions
{
    public static class DictionaryExtensions
    {
        public static string ToQueryString(this IDictionary<string, string> parameters)
        {
            // Null or empty input yields an empty string rather than throwing.
            if (parameters == null || !parameters.Any())
            {
                return string.Empty;
            }

            // Build from first key-value pair to avoid
            // concatenating separator before or after (eliminates 
            // the attendant string copies)
            var sb = new System.Text.StringBuilder();

            foreach (var param in parameters)
            {
                // An empty builder marks the first pair, which gets no leading '&'; {a:1, b:2}
                // gives "a=1&b=2".
                if (sb.Length == 0)
                {
                    sb.Append($"{param.Key}={param.Value}");
                }
                else
                {
                    sb.Append($"&{param.Key}={param.Value}");
                }
            }

            return sb.ToString();

        }
    }
}
