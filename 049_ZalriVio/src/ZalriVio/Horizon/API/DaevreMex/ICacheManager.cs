/*
 * Declares a disposable cache of Response objects keyed by string, with separate fresh and stale
 * lookups that each take an expiration span.
 */
using System;
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.DaevreMex
{
    public interface ICacheManager : IDisposable
    {
        void Clear();

        void UpdateTime(DateTime dateTime);

        void AddToCache(string key, Response result);

        bool TryGetFromCache<TCache>(string key, out TCache result, TimeSpan expiration) where TCache : class;

        bool TryGetFromStale<TCache>(string key, out TCache result, TimeSpan expiration) where TCache : class;
    }
}
