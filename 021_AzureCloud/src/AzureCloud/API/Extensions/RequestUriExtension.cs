/*
 * Turns a URL string into a relative Uri by deleting the base URL, the refinement text and every
 * "api/" substring.
 */
using System;

namespace AzureCloud.API.Extensions
{
    public static class RequestUriExtension
    {
        public static Uri ReplaceUri(this string url, string baseurl, string refinement)
        {
            return new Uri(url
                .Replace(baseurl, string.Empty)
                .Replace(refinement, string.Empty)
                .Replace("api/", string.Empty), UriKind.Relative);
        }
    }
}
