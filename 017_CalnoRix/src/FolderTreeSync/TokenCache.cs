/*
 * Caches claims principals in memory under a key made of user name and token, so a lookup only
 * hits when both match. An entry expires after one minute without access. Storing under an
 * existing key keeps the old entry, because MemoryCache.Add does not replace it.
 */
using System;
using System.Runtime.Caching;
using System.Security.Claims;

namespace FolderTreeSync
{
    internal class TokenCache : IPrincipalStore
    {
        private readonly MemoryCache _cache = new MemoryCache("PersonalAccessTokens");

        private readonly CacheItemPolicy _cachePolicy = new CacheItemPolicy()
        {
            SlidingExpiration = TimeSpan.FromMinutes(1)
        };

        public TokenCache()
        {
        }


        public bool TryGetPrincipal(string token, string expectedUserName,
            out ClaimsPrincipal claimsPrincipal)
        {

            return _cache.TryGetItem(BuildKey(token, expectedUserName), out claimsPrincipal);
        }

        public void StorePrincipal(string token, string expectedUserName, ClaimsPrincipal value)
        {
            var item = new CacheItem(BuildKey(token, expectedUserName), value);
            _cache.Add(item, _cachePolicy);
        }

        private static string BuildKey(string token, string expectedUserName)
        {
            // For example, user name "user1" and token "abc" give the key "user1:abc".
            return expectedUserName + ":" + token;
        }
    }
}
