/*
 * Turns a stored site id into a readable site name for audit output by looking the id up among the
 * cluster sites that the injected component exposes.
 */
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using System;
using System.Linq;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    public class SiteIdToNameTranslator : AuditValTranslatorWithConfig, ISiteNameTranslator, IAuditValTRanlator
    {
        private readonly IClusterSitesComponent _clusterSitesComponent;
        public SiteIdToNameTranslator(IClusterSitesComponent clusterSitesComponent, IPublicConfiguration publicConfiguration) : base(publicConfiguration)
        {
            _clusterSitesComponent = clusterSitesComponent ?? throw new ArgumentNullException(nameof(clusterSitesComponent));
        }

        public override object GetVal(object val)
        {
            // A null value, or one whose text is empty, yields an empty string and no lookup is
            // done.
            if (string.IsNullOrEmpty(val?.ToString())) { return ""; }

            // Matching ignores case, so "site-a" finds a site stored as "SITE-A". A null
            // ClusterSites list falls through to the "Organization" fallback.
            var t = _clusterSitesComponent.ClusterSites?.FirstOrDefault(c => string.Equals(c.SiteId, val.ToString(), StringComparison.OrdinalIgnoreCase));
            if (t is null) { return "Organization"; }
            return t.SiteName;

        }
    }
}
