/*
 * Resolves cluster sites and decides whether a site ID or a domain is in scope. The site list is
 * fetched from IClusterSitesComponent on first use and cached per instance. The org-scope list can
 * start with a dummy "All" site whose null ID means no site restriction. Static helpers work out
 * the monitor's own site, cached for the whole process, and compare it with site IDs from AD
 * connections or from scope checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.Services;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
namespace CalnoRix.ZalriVio.Client
{
    public class SiteMap : ISiteMap
    {
        public static string AllSitesName = "All";

        private IReadOnlyCollection<ClusterSiteModel> Sites { get; set; }
        /// <summary>
        /// The helper is resolved from ServiceDirector only when it is first needed.
        /// </summary>
        private readonly Lazy<IIndependentSitesHelper> _independentSitesHelper = new Lazy<IIndependentSitesHelper>(() => ServiceDirector.GetService<IIndependentSitesHelper>());
        /// <summary>
        /// This cache is shared by all instances and stays unset until a non-empty site ID is
        /// found.
        /// </summary>
        private static string _monitorSiteId = null;

        public SiteMap()
        {

        }

        public SiteMap(IReadOnlyCollection<ClusterSiteModel> sites)
        {
            Sites = sites;
        }

        /// <summary>
        /// Get all sites. suppose to be sync with all other modules
        /// </summary>
        public List<ClusterSiteModel> GetSites()
        {
            // Once the list is set it is never fetched again. ToList returns a new list, so
            // callers can change the result without touching the cache.
            Sites = Sites ?? ServiceDirector.GetService<IClusterSitesComponent>().ClusterSites;
            return Sites?.ToList();
        }

        public List<ClusterSiteModel> GetSitesWithDummyAsFirstElementForOrgScope()
        {
            List<ClusterSiteModel> supportedSites = GetSites();
            var isIndependentSiteMode = _independentSitesHelper.Value?.IsIndependentSiteMode ?? false;
            if (isIndependentSiteMode)
            {
                return supportedSites;
            }
            supportedSites = supportedSites ?? new List<ClusterSiteModel>();
            // Add empty site for view results from all sites.
            // if first item is dummy "All sites"
            if (supportedSites.Count == 0 || supportedSites[0].SiteId != null || supportedSites[0].SiteName != AllSitesName)
            {
                // Add empty site to sites -> represents all sites, which means no site id as scope resctiction
                supportedSites.Insert(0, new ClusterSiteModel(null, AllSitesName));
            }
            return supportedSites;
        }

        public ClusterSiteModel GetSiteBySiteId(string siteId)
        {
            try
            {
                // The match ignores case, and sites with a null ID are compared as an empty
                // string. Any exception, such as sites not yet available, gives null.
                return GetSites()?.FirstOrDefault(s => string.Compare(s?.SiteId ?? string.Empty, siteId, true) == 0);
            }
            catch (Exception) // Items haven't been populated yet
            {
                return null;
            }
        }

        public ClusterSiteModel GetSiteBySiteName(string siteName)
        {
            // This searches the list that includes the dummy, so the name "All" (in any case)
            // finds the null-ID site unless independent-site mode is on.
            var supportedSites = GetSitesWithDummyAsFirstElementForOrgScope();
            return supportedSites?.FirstOrDefault(s => string.Equals(s?.SiteName, siteName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Get Sites Names from ClusterSiteModel.
        /// </summary>
        public List<string> GetSitesNames(IEnumerable<ClusterSiteModel> sites)
        {
            if (sites == null)
            {
                return null;
            }
            return sites.Select(s => s?.SiteName).ToList();
        }

        public static bool IsInScope(string otherSiteId, bool isMonitor)
        {
            // A null or empty site ID means all sites, so it is always in scope.
            if (otherSiteId.IsNullOrEmpty())
            {
                return true;
            }

            if (isMonitor)
            {
                return GetMonitorSiteId().Equals(otherSiteId, StringComparison.OrdinalIgnoreCase);
            }

            var independentSitesHelper = ServiceDirector.GetService<IIndependentSitesHelper>() as IConsoleIndependentSitesHelper;
            // In independent-site mode a console only sees its own site. Otherwise every site is
            // in scope.
            if (independentSitesHelper.IsIndependentSiteMode)
            {
                string consoleSiteId = independentSitesHelper.ConsoleSiteId;
                return consoleSiteId.Equals(otherSiteId, StringComparison.OrdinalIgnoreCase);
            }

            return true;
        }

        public static List<string> GetSitesForDomain(string domainName)
        {
            var adConnections = ServiceDirector.GetService<IMonitorSharedConfigSynchronizer>().GetMonitorADConnection();

            return adConnections.Where(c => c != null)
                                .Where(c => string.Equals(c.DomainFQDN, domainName, StringComparison.OrdinalIgnoreCase))
                                .Select(c => c.SiteId ?? "")
                                .Distinct()
                                .ToList();
        }

        public bool IsDomainInMonitorScope(string domainName)
        {
            var sites = GetSitesForDomain(domainName);
            // No AD connection for the domain means it is out of scope.
            if (!sites.Any())
            {
                return false;
            }

            if (sites.Any(siteId => siteId.IsNullOrEmpty())) //Empty = All sites
            {
                return true;
            }

            // Otherwise the domain must list the monitor's own site, ignoring case.
            return sites.Contains(GetMonitorSiteId(), StringComparer.OrdinalIgnoreCase);
        }

        public static string GetMonitorSiteId()
        {
            try
            {
                // The metadata provider is tried first, then the local node's monitor
                // configuration from the cluster controller.
                if (!_monitorSiteId.IsNullOrEmpty())
                {
                    return _monitorSiteId;
                }

                MonitorMetadata metadata = ServiceDirector.GetService<IMonitorMetadataProvider>().GetMetadata();
                if (metadata != null && !metadata.SiteId.IsNullOrEmpty())
                {
                    return _monitorSiteId = metadata.SiteId;
                }

                var clusterController = ServiceDirector.TryGetService<IClusterController>();
                var localNodeId = clusterController?.Cluster?.LocalNode.ID;
                var monitorConfigListener = clusterController?.FindComponent<IMonitorsConfigurationListener>();
                // A null result is cached too, but the empty check above makes the next call look
                // it up again.
                return _monitorSiteId = monitorConfigListener?.GetMonitorConfig(localNodeId)?.ClusterSite;
            }
            catch (Exception)
            {
                // ignored
            }

            // Any exception during the lookup gives null.
            return null;
        }
    }
}
