/*
 * Cluster site contract: a read-only collection of ClusterSiteModel, asynchronous add, update,
 * remove by site id and global site selection, and events for added sites, removed sites and
 * global site changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.ClusterSites;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IClusterSitesComponent
    {
        event EventHandler<ClusterSiteAddedEventArgs> ClusterSiteAdded;
        event EventHandler<ClusterSiteRemovedEventArgs> ClusterSiteRemoved;
        event EventHandler<GlobalSiteChangedEventArgs> GlobalSiteChanged;
        IReadOnlyCollection<ClusterSiteModel> ClusterSites { get; }
        /// <summary>
        /// Both flags default to false; the defaults bound through this interface apply whenever
        /// callers omit them.
        /// </summary>
        Task AddSite(ClusterSiteModel site, bool isBackgroundOperation = false, bool isSyncMode = false);
        Task UpdateSite(ClusterSiteModel site, bool isBackgroundOperation = false, bool isSyncMode = false);
        Task RemoveSite(string siteId, bool isBackgroundOperation = false, bool isSyncMode = false);
        Task SetGlobalSite(string siteId, bool isBackgroundOperation = false, bool isSyncMode = false, AsyncCallback callback = null);
    }
}
