/*
 * Keyed configuration collection of cluster site elements, where Default returns a new instance
 * from the parameterless constructor on each access, so callers never share one.
 */
namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.Configuration;

    public class ClusterSiteCollectionConfigCollection : KeyedConfigurationCollection<ClusterSiteConfigElement>
    {
        public ClusterSiteCollectionConfigCollection()
        {
        }

        public static ClusterSiteCollectionConfigCollection Default
        {
            get
            {
                return new ClusterSiteCollectionConfigCollection();
            }
        }
    }
}
