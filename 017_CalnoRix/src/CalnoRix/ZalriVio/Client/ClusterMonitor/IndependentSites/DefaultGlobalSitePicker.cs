/*
 * Picks a default site, preferring sites that have monitor clients: the global site, then the one
 * whose id equals defaultSiteId, then the one with the fewest monitors. Only if no site has a
 * monitor does it fall back to the global site, then the local one, then the first by name, or
 * null when there are no sites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites
{
    internal class DefaultGlobalSitePicker : IDefaultGlobalSitePicker
    {
        public ClusterSiteModel PickDefaultGlobalSite(IReadOnlyCollection<ClusterSiteModel> clusterSites, IReadOnlyCollection<MonitorClientModel> clusterMonitors, string defaultSiteId)
        {
            var localMonitorId = defaultSiteId;
            var allSites = clusterSites;

            // Keys are upper-cased so site names differing only in case share a group. Groups
            // matching no SiteId are dropped, so only sites with at least one monitor get an
            // entry. Each monitor's ClusterSite must be non-null.
            var siteIdToItsMonitors = clusterMonitors.GroupBy(x => x.ClusterSite.ToUpperInvariant())
                .Select(g => new { Site = allSites.FirstOrDefault(s => string.Equals(g.Key, s.SiteId, StringComparison.OrdinalIgnoreCase)), Monitors = g.ToList() })
                .Where(x => x.Site != null).ToDictionary(k => k.Site.SiteId, v => v, StringComparer.OrdinalIgnoreCase);
            var local = allSites.FirstOrDefault(x => string.Equals(x.SiteId, localMonitorId, StringComparison.OrdinalIgnoreCase));
            var global = allSites.FirstOrDefault(x => x.IsGlobal);
            if (global != null && siteIdToItsMonitors.ContainsKey(global.SiteId))
            {
                return global;
            }

            if (local != null && siteIdToItsMonitors.ContainsKey(local.SiteId))
            {
                return local;
            }

            // With 2 monitors on Alpha and 1 on Beta, Beta wins; with equal counts Alpha wins by
            // name. The result is null only when no site has monitors.
            var siteWithLeastMonitorsName =
                siteIdToItsMonitors.Values.OrderBy(x => x.Monitors.Count).ThenBy(x => x.Site.SiteName, StringComparer.InvariantCultureIgnoreCase).Select(x => x.Site)
                    .FirstOrDefault();

            if (siteWithLeastMonitorsName != null)
            {
                return siteWithLeastMonitorsName;
            }

            if (global != null)
            {
                return global;
            }

            if (local != null)
            {
                return local;
            }

            return allSites.OrderBy(x => x.SiteName, StringComparer.InvariantCultureIgnoreCase).FirstOrDefault();
        }
    }
}
