/*
 * Contract for a keyed cache of result items.
 */
using System.Xml.Serialization;
using log4net;
using Metron;

namespace CalnoRix.DrateVio.Lib.Caching
{
    /// <summary>
    /// GARVIDEX Results Cache Interface
    /// </summary>
    public interface IAVTResultsCache
    {
        void AddToCache(GarvidexCacheItem cacheItem, int ValidityMinutes);
        void RemoveFromCache(GarvidexCacheItemKey key);
        /// <summary>
        /// Implementations must set cacheItem on every return, even on a miss, as out parameters
        /// require.
        /// </summary>
        bool IsExistInCache(GarvidexCacheItemKey key, out GarvidexCacheItem cacheItem);
        void Dispose();
    }

    
}
