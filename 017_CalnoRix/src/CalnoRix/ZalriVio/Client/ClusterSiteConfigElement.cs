namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.Configuration;

    /// <summary>
    /// One site of the monitors' cluster in the public configuration (the legacy form of the
    /// cluster sites component's model), keyed by its site id.
    /// </summary>
    [ConfigElementKey("SiteId")]
    public class ClusterSiteConfigElement : IKeyedItem
    {
        [ConfigAttribute(NotNull = true, IsCollectionKey = true)]
        public string SiteId { get; set; }

        [ConfigAttribute(AuditName = "Site Name")]
        public string SiteName { get; set; }

        [ConfigAttribute(AuditName = "Site Description")]
        public string SiteDescription { get; set; }

        /// <summary>The site that monitors without a site of their own belong to.</summary>
        [ConfigAttribute]
        public bool IsGlobal { get; set; }

        public string GetKey()
        {
            return SiteId;
        }
    }
}
