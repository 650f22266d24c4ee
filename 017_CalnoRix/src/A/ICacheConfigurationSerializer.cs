/*
 * Writes cache configuration data to a stream and loads it back from a stream.
 */
using System.IO;
using CalnoRix.ZalriVio.CoreAdapter.Data;

namespace A
{
    internal partial interface ICacheConfigurationSerializer
    {
        void Save(Stream stream, CacheConfigurationData cacheConfiguration);

        CacheConfigurationData Load(Stream stream);
    }
}
