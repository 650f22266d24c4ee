/*
 * Resolves one URI against another: a part without a leading slash is appended under the first
 * URI's path, while one with a leading slash replaces that path.
 */
using System;

namespace AzureCloud.API.Extensions
{
    public static class UriExtension
    {
        public static Uri UriCombine(this Uri uri, Uri next)
        {
            var trimmedUri = uri.ToString().TrimEnd('/');
            if (next.ToString().StartsWith("/"))
            {
                return new Uri(new Uri(trimmedUri), next);
            }

            return new Uri(new Uri(trimmedUri + "/"), next);
        }
    }
}
