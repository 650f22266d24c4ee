/*
 * Writes cache configuration data to a stream and reads it back from one.
 */
using System.IO;
using CalnoRix.ZalriVio.CoreAdapter.Data;

namespace FolderTreeSync
{
    internal interface ICacheConfigurationSerializer
    {
        void WriteCacheConfiguration(Stream stream, CacheConfigurationData data);

        CacheConfigurationData ReadCacheConfiguration(Stream stream);
    }
}
