/*
 * Holds cluster site elements in a collection keyed by the configuration base class.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public class ClusterSiteCollectionConfigCollection : KeyedConfigurationCollection<ClusterSiteConfigElement>
    {
        /// <summary>
        /// Each read builds a new instance, so callers never share one.
        /// </summary>
        public static ClusterSiteCollectionConfigCollection Default => new ClusterSiteCollectionConfigCollection();
    }
}
