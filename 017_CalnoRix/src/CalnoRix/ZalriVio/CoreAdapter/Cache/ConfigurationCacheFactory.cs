/*
 * Builds the configuration cache as a composite over a local source and a remote source, passed in
 * that array order.
 */
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreAdapter.Cache
{
    /// <summary>
    /// Cache factory
    /// </summary>
    public class ConfigurationCacheFactory
    {
        /// <summary>
        /// Creates instance of [IConfigurationCache]
        /// </summary>
        public static IConfigurationCache CreateConfigurationCache()
        {
            // Every call builds a new composite and new source instances. Nothing is kept between
            // calls.
            return new CompositeConfigurationCache(
                new ICacheSerializerProvider[]
                {
                    new LocalConfigurationSource(),
                    new RemoteConfigurationSource()
                }
            );
        }
    }
}
