/*
 * Chooses one cluster site to act as the default global site. Sites that have monitors are
 * preferred: first the site flagged global, then the site whose id matches the given default id,
 * then the monitored site with the fewest monitors. If no site has a monitor, it falls back to the
 * global site, then the default-id site, then the first site by name. It returns null only when no
 * sites are passed in.
 */
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal class DefaultGlobalSitePicker : IDefaultGlobalSitePicker
    {
        public ClusterSiteModel PickDefaultGlobalSite(IReadOnlyCollection<ClusterSiteModel> clusterSites,
                                                      IReadOnlyCollection<MonitorClientModel> clusterMonitors, string defaultSiteId)
        {
            // Only the first site flagged global is considered, even if several are flagged.
            ClusterSiteModel globalSiteOfLastMonitor = clusterSites.FirstOrDefault(c => c.IsGlobal);
            ClusterSiteModel currentDefaultSite = clusterSites.FirstOrDefault(c => string.Equals(c.SiteId, defaultSiteId,
                                                                                                    StringComparison.OrdinalIgnoreCase));

            // Monitors are grouped by site id without regard to case. Groups whose id matches no
            // listed site are dropped, so the dictionary's keys are only sites that have at least
            // one monitor.
            Dictionary<string, (ClusterSiteModel Site, List<MonitorClientModel> Monitors)> monitorsPerSite = 
                clusterMonitors.GroupBy(c => c.ClusterSite.ToUpperInvariant())
                               .Select(c => (clusterSites.FirstOrDefault(site => string.Equals(c.Key, site.SiteId, StringComparison.OrdinalIgnoreCase)), c.ToList()))
                               .Where(c => c.Item1 != null)
                               .ToDictionary(c => c.Item1.SiteId, StringComparer.OrdinalIgnoreCase);

            if (globalSiteOfLastMonitor != null && monitorsPerSite.ContainsKey(globalSiteOfLastMonitor.SiteId))
            {
                return globalSiteOfLastMonitor;
            }

            if (currentDefaultSite != null && monitorsPerSite.ContainsKey(currentDefaultSite.SiteId))
            {
                return currentDefaultSite;
            }

            // Example: with no monitored global or default site, where A has 2 monitors and B has
            // 1, B is chosen. On equal counts the site name decides, ignoring case.
            ClusterSiteModel siteWithFewestMonitors = monitorsPerSite.Values.OrderBy(c => c.Monitors.Count)
                                                                    .ThenBy(c => c.Site.SiteName, StringComparer.InvariantCultureIgnoreCase)
                                                                    .Select(c => c.Site)
                                                                    .FirstOrDefault();

            if (siteWithFewestMonitors != null)
            {
                return siteWithFewestMonitors;
            }

            if (globalSiteOfLastMonitor != null)
            {
                return globalSiteOfLastMonitor;
            }

            if (currentDefaultSite != null)
            {
                return currentDefaultSite;
            }

            // Reached only when no listed site has a monitor and neither preferred site exists. An
            // empty list gives null.
            return clusterSites.OrderBy(c => c.SiteName, StringComparer.InvariantCultureIgnoreCase).FirstOrDefault();
        }
    }
}
