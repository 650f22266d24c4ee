/*
 * Caches a ClaimsPrincipal per token-and-scope pair in a named MemoryCache. Every entry shares one
 * policy with a one-minute sliding expiration, so an entry lives on only while it keeps being
 * read.
 */
using System;
using System.Security.Claims;
using System.Runtime.Caching;

namespace A;

internal partial class PersonalAccessTokenCache : IRB
{
    private readonly MemoryCache J;
    private readonly CacheItemPolicy P;

    public PersonalAccessTokenCache()
    {
        J = new MemoryCache("PersonalAccessTokens");
        CacheItemPolicy cacheItemPolicy = new CacheItemPolicy();
        cacheItemPolicy.SlidingExpiration = TimeSpan.FromMinutes(1.0);
        P = cacheItemPolicy;
    }

    public bool W(string token, string scope, out ClaimsPrincipal principal)
    {
        return J.TryGetItem(BuildKey(token, scope), out principal);
    }

    public void Z(string token, string scope, ClaimsPrincipal principal)
    {
        CacheItem value = new CacheItem(BuildKey(token, scope), principal);
        // MemoryCache.Add does not replace an existing entry. A second Z for the same key keeps
        // the first principal.
        J.Add(value, P);
    }

    private static string BuildKey(string token, string scope)
    {
        // Scope comes first, so one token under two scopes gives separate entries, for example
        // "read:abc" and "write:abc".
        return scope + ":" + token;
    }
}
