using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.Messages;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using System.Threading;
using CalnoRix.Configuration;
using CalnoRix.Services;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration
{
    /// <summary>
    /// Listener to configuration (monitor clients, sites) changes.
    /// </summary>
    public class MonitorsConfigurationListener : ClusterComponent, IMonitorsConfigurationListener
    {
        #region Constants
        /// <summary>
        /// Logger.
        /// </summary>
        private readonly ILog Log = LogManager.GetLogger("MonitorsConfigurationListener");
        #endregion
        #region Private Members
        /// <summary>
        /// Synchronization lock.
        /// </summary>
        private readonly object _monitorToConfigLock;
        /// <summary>
        /// Public configuration (for synchronization)
        /// </summary>
        private IPublicConfiguration _pubConfig;
        /// <summary>
        /// Monitor clients component.
        /// </summary>
        private IMonitorClientsComponent _monitorClients;
        /// <summary>
        /// Cluster sites component.
        /// </summary>
        private IClusterSitesComponent _clusterSitesComponent;
        /// <summary>
        /// Monitor cluster.
        /// </summary>
        private readonly MonitorCluster _cluster;
        /// <summary>
        /// Monitors configurations (id -> monitor).
        /// </summary>
        private readonly Dictionary<string, MonitorClientModel> _monitorConfigs;
        /// <summary>
        /// cluster sites configurations (id -> site).
        /// </summary>
        private readonly Dictionary<string, ClusterSiteModel> _siteConfigs;
        /// <summary>
        /// monitors that have site/template/capacity
        /// </summary>
        private readonly Dictionary<string, MonitorState> _monitorToConfiguration;
        /// <summary>
        /// independent site helper
        /// </summary>
        private IIndependentSitesHelper _independentSiteHelper;
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public MonitorsConfigurationListener(MonitorCluster cluster)
        {
            _monitorToConfigLock = new object();
            _cluster = cluster;
            // All maps use ordinal ignore-case keys, so "Mon1" and "MON1" are the same monitor or
            // site.
            _monitorConfigs = new Dictionary<string, MonitorClientModel>(StringComparer.OrdinalIgnoreCase);
            _siteConfigs = new Dictionary<string, ClusterSiteModel>(StringComparer.OrdinalIgnoreCase);
            _monitorToConfiguration = new Dictionary<string, MonitorState>(StringComparer.OrdinalIgnoreCase);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Subscribe on events.
        /// </summary>
        private void SubscribeOnEvents()
        {
            // Initialize must run first; the providers are null until then, and this line would
            // throw.
            _pubConfig.PublicConfigurationLoaded += PublicConfigurationLoaded;
            _pubConfig.PublicConfigurationUnloaded += PublicConfigurationUnloaded;
            _monitorClients.MonitorClientsAdded += MonitorClientsAdded;
            _monitorClients.MonitorClientsUpdated += MonitorClientsUpdated;
            _monitorClients.MonitorClientsDeleted += MonitorClientsDeleted;
            _clusterSitesComponent.ClusterSiteAdded += SiteOnClusterSiteAdded;
            _clusterSitesComponent.ClusterSiteRemoved += SiteOnClusterSiteRemoved;
        }

        /// <summary>
        /// UnSubscribe from events.
        /// </summary>
        private void UnSubscribeFromEvents()
        {
            // Dispose before Initialize leaves the providers null; returning early avoids
            // dereferencing them.
            if(_pubConfig == null)
                return;
            _pubConfig.PublicConfigurationLoaded -= PublicConfigurationLoaded;
            _pubConfig.PublicConfigurationUnloaded -= PublicConfigurationUnloaded;
            _monitorClients.MonitorClientsAdded -= MonitorClientsAdded;
            _monitorClients.MonitorClientsUpdated -= MonitorClientsUpdated;
            _monitorClients.MonitorClientsDeleted -= MonitorClientsDeleted;
            _clusterSitesComponent.ClusterSiteAdded -= SiteOnClusterSiteAdded;
            _clusterSitesComponent.ClusterSiteRemoved -= SiteOnClusterSiteRemoved;
        }

        /// <summary>
        /// On public configuration loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void PublicConfigurationLoaded(Object sender, ConfigurationEventArgs<PublicConfiguration> e)
        {
            // initialize the cache after loading configuration into the memory.
            lock(_monitorToConfigLock)
            {
                // The cache is rebuilt from scratch inside one lock, so readers never see a mix of
                // old and new entries.
                ClearInternal();
                _monitorClients.Model.ForEach(AddMonitorToCache);
                // The site list may be null; in that case the cache is left with monitors only.
                _clusterSitesComponent.ClusterSites?.ForEach(AddClusterToCache);
            }

            // Load is raised outside the lock so handlers can call back into the getters without
            // deadlocking.
            Load?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// On public configuration unloaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void PublicConfigurationUnloaded(Object sender, ConfigurationEventArgs<PublicConfiguration> e)
        {
            // clear the configurations cached in the memory.
            lock(_monitorToConfigLock)
            {
                ClearInternal();
            }
            // Unload is raised after the cache is emptied, so handlers already see no monitors or
            // sites.
            Unload?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// On cluster site is added
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void SiteOnClusterSiteAdded(object sender, ClusterSiteAddedEventArgs e)
        {
            ClusterLayoutChangedEventArgs eventArgs = new ClusterLayoutChangedEventArgs();
            // now update the cache (don't forget to lock it).
            lock(_monitorToConfigLock)
            {
                eventArgs.NewSites.Add(e.ClusterSite);
                // Adding a site with an existing id replaces the earlier entry; ids compare
                // case-insensitively.
                eventArgs.NewSites.ForEach(c => _siteConfigs[c.SiteId] = c);
            }

            // The event is raised outside the lock; handlers that read back through the getters
            // see the updated site.
            if(eventArgs.HasChanges() && ConfigurationChanged != null)
            {
                ConfigurationChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// On cluster site is removed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void SiteOnClusterSiteRemoved(object sender, ClusterSiteRemovedEventArgs e)
        {
            var eventArgs = new ClusterLayoutChangedEventArgs();
            // now update the cache (don't forget to lock it).
            lock(_monitorToConfigLock)
            {
                eventArgs.RemovedSites.Add(e.ClusterSite);
                // Removing an unknown site id does nothing, but the removal is still reported to
                // listeners.
                eventArgs.RemovedSites.ForEach(c => _siteConfigs.Remove(c.SiteId));
            }

            if(eventArgs.HasChanges() && ConfigurationChanged != null)
            {
                ConfigurationChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// On monitors is added.
        /// </summary>
        private void MonitorClientsAdded(object sender, MonitorClientsAddedEventArgs e)
        {
            ClusterLayoutChangedEventArgs eventArgs = new ClusterLayoutChangedEventArgs();

            // now update the cache (don't forget to lock it).
            lock(_monitorToConfigLock)
            {
                eventArgs.NewMonitors.Add(e.MonitorClient);
                // The layout snapshot is taken here so later updates can be compared against it.
                // Re-adding an existing id overwrites both maps.
                eventArgs.NewMonitors.ForEach(AddMonitorToCache);
            }

            if(eventArgs.HasChanges())
            {
                ConfigurationChanged?.Invoke(this, eventArgs);
            }
        }

        /// <summary>
        /// On monitors is updated.
        /// </summary>
        private void MonitorClientsUpdated(object sender, MonitorClientsUpdatedEventArgs e)
        {
            ClusterLayoutChangedEventArgs eventArgs = new ClusterLayoutChangedEventArgs();

            // now update the cache (don't forget to lock it).
            lock(_monitorToConfigLock)
            {
                // Only monitors already in the layout map are compared. An update for an id that
                // was never added produces no changes and raises no event.
                if(_monitorToConfiguration.ContainsKey(e.NewMonitorClient.ClientId))
                {
                    UpdateClusterLayout(e.NewMonitorClient, eventArgs);
                }

                // The stored model is replaced only when site, template or capacity changed, so an
                // update touching only other fields leaves the earlier model in the cache.
                if(eventArgs.HasChanges())
                {
                    _monitorConfigs[e.NewMonitorClient.ClientId] = e.NewMonitorClient;
                }
            }

            if(eventArgs.HasChanges() && ConfigurationChanged != null)
            {
                ConfigurationChanged(this, eventArgs);
            }
        }


        /// <summary>
        /// On monitors is deleted.
        /// </summary>
        private void MonitorClientsDeleted(object sender, MonitorClientsDeletedEventArgs e)
        {
            // Deletions are ignored while no public configuration is loaded. The cache is empty
            // then, and the next load rebuilds it from the full model.
            if(_pubConfig?.IsPublicConfigurationLoaded == true)
            {
                var eventArgs = new ClusterLayoutChangedEventArgs();
                // now update the cache (don't forget to lock it).
                lock(_monitorToConfigLock)
                {
                    eventArgs.RemovedMonitors.Add(e.MonitorClient);
                    // Both maps are cleared for the id; an id that is not cached is a no-op, yet
                    // the removal is still reported.
                    eventArgs.RemovedMonitors.ForEach(RemoveMonitorFromCache);
                }

                if(eventArgs.HasChanges())
                {
                    ConfigurationChanged?.Invoke(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Each field that differs is recorded with its old value and then overwritten in place, so
        /// a second call with the same model finds nothing to report. Template and site compare
        /// case-insensitively; capacity compares exactly as a float.
        /// </summary>
        private void UpdateClusterLayout(MonitorClientModel item, ClusterLayoutChangedEventArgs eventArgs)
        {
            if(!_monitorToConfiguration.TryGetValue(item.ClientId, out var layout))
                return;
            // A case-only difference such as "Edge" versus "edge" is not treated as a template
            // change.
            if(0 != string.Compare(item.ClusterTemplate, layout.Template, true))
            {
                eventArgs.TemplateChanges.Add(new MonitorConfigChange<string>(item, layout.Template));
                layout.Template = item.ClusterTemplate;
            }
            if(item.ClusterNodeCapacity != layout.Capacity)
            {
                eventArgs.CapacityChanges.Add(new MonitorConfigChange<float>(item, layout.Capacity));
                layout.Capacity = item.ClusterNodeCapacity;
            }
            if(0 != string.Compare(item.ClusterSite, layout.Site, true))
            {
                eventArgs.SiteChanges.Add(new MonitorConfigChange<string>(item, layout.Site));
                layout.Site = item.ClusterSite;
            }
        }

        private void AddMonitorToCache(MonitorClientModel item)
        {
            _monitorConfigs[item.ClientId] = item;
            // This is a separate copy of site, template and capacity, so UpdateClusterLayout can
            // detect what changed after the model itself is replaced.
            _monitorToConfiguration[item.ClientId] = new MonitorState {Site = item.ClusterSite, Template = item.ClusterTemplate, Capacity = item.ClusterNodeCapacity};

        }
        private void RemoveMonitorFromCache(MonitorClientModel item)
        {
            _monitorConfigs.Remove(item.ClientId);
            bool removed = _monitorToConfiguration.Remove(item.ClientId);
        }

        private void AddClusterToCache(ClusterSiteModel site)
        {
            _siteConfigs[site.SiteId] = site;
        }

        /// <summary>
        /// Clear configurations.
        /// </summary>
        private void ClearInternal()
        {
            _monitorConfigs.Clear();
            _siteConfigs.Clear();
            _monitorToConfiguration.Clear();
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Called when Disposing.
        /// </summary>
        protected override void OnDisposing()
        {
            UnSubscribeFromEvents();

            // The cache is cleared under the lock so a concurrent reader gets either the old
            // contents or nothing.
            lock(_monitorToConfigLock)
            {
                ClearInternal();
            }
        }
        #endregion

        #region IMonitorsConfigurationListener Members
        /// <summary>
        /// Get configured monitors.
        /// </summary>
        /// <returns>The monitors list.</returns>
        public IEnumerable<MonitorClientModel> GetMonitors()
        {
            Log.Debug(string.Format("GetMonitors - local node is null = {0}", _cluster.LocalNode == null));
            lock(_monitorToConfigLock)
            {
                // filter monitor per site
                var siteWhereMonitorIsRunning = _cluster.LocalNode?.SiteId ?? string.Empty;
                // The helper is looked up lazily and retried on each call while it stays null,
                // because the service may not be registered yet when the listener is built.
                if (_independentSiteHelper == null)
                {
                    _independentSiteHelper = CalnoRix.Services.ServiceDirector.GetService<IIndependentSitesHelper>();
                }
                // Filtering applies only when the helper exists, independent-site mode is on and
                // the local node reports a site. In every other case, including a null local node,
                // all cached monitors are returned.
                if (_independentSiteHelper != null && _independentSiteHelper.IsIndependentSiteMode)
                {
                    if (!string.IsNullOrEmpty(siteWhereMonitorIsRunning))
                    {
                        // Matching uses invariant culture and ignores case, so a monitor with site
                        // "north" is listed for a local site "NORTH".
                        var r = this._monitorConfigs.Values.Where(m =>
                                string.Compare(m.ClusterSite, siteWhereMonitorIsRunning,
                                    StringComparison.InvariantCultureIgnoreCase) == 0)
                            .ToArray();
                        // Arrays are returned so callers can enumerate outside the lock without
                        // seeing later cache changes.
                        return r;
                    }
                }
                
                return this._monitorConfigs.Values.ToArray();
            }
        }

        /// <summary>
        /// Get sites.
        /// </summary>
        /// <returns>The sites list.</returns>
        public IEnumerable<ClusterSiteModel> GetSites()
        {
            lock(_monitorToConfigLock)
            {
                return _siteConfigs.Values.ToArray();
            }
        }

        /// <summary>
        /// Initialize the component.
        /// </summary>
        /// <param name="controller">The component's controller.</param>
        /// <param name="system">The component's system.</param>
        public void Initialize(IClusterController controller, ISystem system)
        {
            _pubConfig = system.GetProvider<IPublicConfiguration>();
            _monitorClients = system.GetProvider<IMonitorClientsComponent>();
            _clusterSitesComponent = system.GetProvider<IClusterSitesComponent>();
            SubscribeOnEvents();
        }

        /// <summary>
        /// Load event. Raised after the physical configuration (sites/monitors/layout) is loaded.
        /// </summary>
        public event EventHandler Load;

        /// <summary>
        /// Unload event. Raised after configuration unloaded.
        /// </summary>
        public event EventHandler Unload;

        /// <summary>
        /// Configuration changed event. Raised after the physical configuration (e.g. sites/monitors) changes.
        /// </summary>
        public event EventHandler<ClusterLayoutChangedEventArgs> ConfigurationChanged;

        /// <summary>
        /// Read monitor's base address.
        /// </summary>
        /// <param name="monitorId">Cluster monitor id.</param>
        /// <returns>The monitor's access point as string.</returns>
        public string ReadMonitorBaseAddress(string monitorId)
        {
            MonitorClientModel model;
            lock(_monitorToConfigLock)
            {
                // A null id is mapped to the empty string because Dictionary throws on null keys.
                _monitorConfigs.TryGetValue(monitorId ?? string.Empty, out model);
            }

            // Unknown monitors yield null rather than a partial address.
            if(model == null)
                return null;

            // The result is "host:port", for example a name "mon1.local" with port 8080 gives
            // "mon1.local:8080".
            return string.Format("{0}:{1}", model.ServrFQDN, model.Port);
        }

        /// <summary>
        /// Get monitor configuration (e.g. port number and IP).
        /// </summary>
        /// <param name="id">The monitor id.</param>
        /// <returns>Monitor client configuration object.</returns>
        public MonitorClientModel GetMonitorConfig(string id)
        {
            lock(_monitorToConfigLock)
            {
                // This returns null for unknown or null ids instead of throwing.
                return _monitorConfigs.GetValueOrDefault(id ?? string.Empty, null);
            }
        }

        /// <summary>
        /// Get site configuration (e.g. name and id)
        /// </summary>
        /// <param name="id">The site id</param>
        /// <returns> ClusterSiteModel site configuration object</returns>
        public ClusterSiteModel GetSiteConfig(string id)
        {
            lock(_monitorToConfigLock)
            {
                // As with monitors, a null id is treated as empty and an unknown id returns null.
                return _siteConfigs.GetValueOrDefault(id ?? string.Empty, null);
            }
        }

        /// <summary>
        /// Get monitors count
        /// </summary>
        /// <returns>monitors count</returns>
        public int GetMonitorCount()
        {
            lock(_monitorToConfigLock)
            {
                return _monitorConfigs.Count;
            }
        }

        /// <summary>
        /// the monitor configuration
        /// </summary>
        private class MonitorState
        {
            /// <summary>
            /// Properties are mutable because UpdateClusterLayout updates them in place after
            /// recording the old values.
            /// </summary>
            public string Site { get; set; }
            public string Template { get; set; }
            public float Capacity { get; set; }
        }
        #endregion
    }
}
