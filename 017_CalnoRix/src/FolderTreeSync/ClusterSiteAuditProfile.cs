/*
 * Produces the audit configuration for cluster site models through one chain of builder calls,
 * each step building on the previous result.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.ClusterSites;

namespace FolderTreeSync
{
    internal class ClusterSiteAuditProfile
    {
        public AuditDetailsBuilderConfig<ClusterSiteModel> BuildAuditConfig()
        {
            AuditDetailsBuilderConfig<ClusterSiteModel> baseConfig = new AuditDetailsBuilderConfig<ClusterSiteModel>().WithEntityName("Site");
            // Default audit properties are not cleared here, so SiteId is excluded from them and
            // then registered as the object's GUID instead.
            AuditDetailsBuilderConfig<ClusterSiteModel> withoutSiteId = baseConfig.ExcludeAuditProperty<string>(site => site.SiteId);
            AuditDetailsBuilderConfig<ClusterSiteModel> withGuid = withoutSiteId.WithObjectGuidProperty<string>(site => site.SiteId);
            AuditDetailsBuilderConfig<ClusterSiteModel> withName = withGuid.WithObjectNameProperty<string>(site => site.SiteName);
            return withName.WithCustomAuditProperty<bool>(site => site.IsGlobal, "Is Global", true, null);
        }
    }
}
