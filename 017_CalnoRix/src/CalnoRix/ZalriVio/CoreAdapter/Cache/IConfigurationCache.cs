/*
 * Contract for storing, loading and deleting CacheConfigurationData, with the cache directory path
 * passed on every call.
 */
using CalnoRix.ZalriVio.CoreAdapter.Data;

namespace CalnoRix.ZalriVio.CoreAdapter.Cache
{
    public interface IConfigurationCache
    {
        void StoreCacheConfigurationData(string cacheDirectoryPath, CacheConfigurationData cacheData);
        CacheConfigurationData LoadCacheConfigurationData(string cacheDirectoryPath);
        void DeleteCacheConfigurationData(string cacheDirectoryPath);
    }
}
