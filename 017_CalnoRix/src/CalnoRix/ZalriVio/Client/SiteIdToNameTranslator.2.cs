/*
 * Turns an audited site id into the name of the matching cluster site. A null or empty value
 * yields an empty string. The id is matched against SiteId ignoring case, and when no site
 * matches, or ClusterSites is null, the text Organization is returned.
 */
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client
{
    public class SiteIdToNameTranslator : AuditValTranslatorWithConfig
    {
        private readonly IClusterSitesComponent _clusterSitesComponent;

        public SiteIdToNameTranslator(IClusterSitesComponent clusterSitesComponent, IPublicConfiguration publicConfiguration) : base(publicConfiguration)
        {
            // A null component fails at construction with ArgumentNullException.
            _clusterSitesComponent = clusterSitesComponent ?? throw new ArgumentNullException(nameof(clusterSitesComponent));
        }

        public override object GetVal(object val)
        {
            var siteId = val?.ToString() ?? "";

            if (string.IsNullOrEmpty(siteId))
            {
                return "";
            }

            ClusterSiteModel siteModel = _clusterSitesComponent.ClusterSites?.FirstOrDefault(x => string.Equals(x.SiteId, siteId, StringComparison.OrdinalIgnoreCase));

            if (siteModel == null)
            {
                return "Organization";
            }

            return siteModel.SiteName;
        }
    }
}
