namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.Configuration;

    /// <summary>
    /// The cluster sites section of the public configuration: the monitors' sites keyed by site id.
    /// A new section starts with an empty collection, so callers can add to it directly.
    /// </summary>
    public class ClusterSitesConfig
    {
        public ClusterSitesConfig()
        {
            this.ClusterSites = ClusterSiteCollectionConfigCollection.Default;
        }

        [ConfigElement(IsCollection = true)]
        public ClusterSiteCollectionConfigCollection ClusterSites { get; set; }
    }
}
