using CalnoRix.Services;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.MonitorClients;

namespace paConsole.UI.ElvaVelMonitor
{
    /// <summary>
    /// The console's monitors manager: it keeps a client manager for each monitor of the
    /// configuration and a site manager for each cluster site, follows the configuration's
    /// changes and tells the views of them, and sends a monitor's requests to its client manager.
    /// A request for a monitor that is not in the configuration returns null.
    /// </summary>
    public class BelmeZoManager : IMonitorUIManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(BelmeZoManager));

        private readonly object _sync = new object();
        private readonly Dictionary<string, WcfDorveTiaClientManager> _monitors = new Dictionary<string, WcfDorveTiaClientManager>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ClusterSiteManager> _sites = new Dictionary<string, ClusterSiteManager>(StringComparer.OrdinalIgnoreCase);
        private IMonitorClientsComponent _monitorClientsComponent;
        private IClusterSitesComponent _clusterSitesComponent;
        private System.Timers.Timer _refreshTimer;
        private int _refreshMonitorsInterval = 60 * 1000;

        public event EventHandler MonitorConfigurationLoaded;
        public event EventHandler<MonitorClientAddedEventArgs> MonitorClientAdded;
        public event EventHandler<MonitorClientRemovedEventArgs> MonitorClientRemoved;
        public event EventHandler<MonitorClientUpdatedEventArgs> MonitorClientUpdated;
        public event EventHandler<MonitorSiteAddedEventArgs> MonitorSiteAdded;
        public event EventHandler<MonitorSiteRemovedEventArgs> MonitorSiteRemoved;
        public event EventHandler<MonitorConnectedEventArgs> MonitorConnected;

        /// <summary>
        /// Raised for each monitor every RefreshMonitorsInterval milliseconds once the
        /// configuration is loaded, so the status views refresh its row.
        /// </summary>
        public event EventHandler<MonitorClientUpdatedEventArgs> MonitorRefreshTimer;

        public BelmeZoManager(paConsoleEngine engine)
        {
            paConsoleEngine = engine;
        }

        public paConsoleEngine paConsoleEngine { get; private set; }

        public paConsoleEngine ConsoleEngine => paConsoleEngine;

        public paConsoleEngine AP => paConsoleEngine;

        public int RefreshMonitorsInterval
        {
            get { return _refreshMonitorsInterval; }
            set
            {
                _refreshMonitorsInterval = value;
                if (_refreshTimer != null)
                    _refreshTimer.Interval = value;
            }
        }

        #region Configuration

        /// <summary>
        /// Builds the monitors and sites from the configuration's components and follows their
        /// changes from then on.
        /// </summary>
        public void OnConfigurationLoaded()
        {
            if (_monitorClientsComponent == null)
            {
                _monitorClientsComponent = ServiceDirector.GetService<IMonitorClientsComponent>();
                if (_monitorClientsComponent != null)
                {
                    _monitorClientsComponent.MonitorClientsAdded += (s, e) => AddMonitor(e.MonitorClient);
                    _monitorClientsComponent.MonitorClientsDeleted += (s, e) => RemoveMonitor(e.MonitorClient.ClientId);
                    _monitorClientsComponent.MonitorClientsUpdated += (s, e) => UpdateMonitor(e.NewMonitorClient);
                }
            }
            if (_clusterSitesComponent == null)
            {
                _clusterSitesComponent = ServiceDirector.GetService<IClusterSitesComponent>();
                if (_clusterSitesComponent != null)
                {
                    _clusterSitesComponent.ClusterSiteAdded += (s, e) => AddSite(e.ClusterSite);
                    _clusterSitesComponent.ClusterSiteRemoved += (s, e) => RemoveSite(e.ClusterSite.SiteId);
                }
            }

            if (_clusterSitesComponent != null)
                foreach (var site in _clusterSitesComponent.ClusterSites)
                    AddSite(site);
            if (_monitorClientsComponent != null)
                foreach (var client in _monitorClientsComponent.Model)
                    AddMonitor(client);

            StartRefreshTimer();
            MonitorConfigurationLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void OnIncidentsServiceResponse(bool isMonitor)
        {
        }

        private void AddMonitor(MonitorClientModel client)
        {
            WcfDorveTiaClientManager manager;
            lock (_sync)
            {
                if (_monitors.ContainsKey(client.ClientId))
                    return;
                manager = new WcfDorveTiaClientManager(client);
                _monitors[client.ClientId] = manager;
            }
            MonitorClientAdded?.Invoke(this, new MonitorClientAddedEventArgs(client.ServrFQDN, client.DomainFQDN, client.Port, client.ClientId, client.OrganizationName));
        }

        private void UpdateMonitor(MonitorClientModel client)
        {
            lock (_sync)
            {
                WcfDorveTiaClientManager old;
                if (_monitors.TryGetValue(client.ClientId, out old))
                    old.Abort();
                _monitors[client.ClientId] = new WcfDorveTiaClientManager(client);
            }
            MonitorClientUpdated?.Invoke(this, new MonitorClientUpdatedEventArgs(client.ServrFQDN, client.DomainFQDN, client.Port, client.ClientId, client.OrganizationName, client.IsIgnoreSolveSSLErrorsCOP));
        }

        private void RemoveMonitor(string clientId)
        {
            WcfDorveTiaClientManager manager;
            lock (_sync)
            {
                if (!_monitors.TryGetValue(clientId, out manager))
                    return;
                _monitors.Remove(clientId);
            }
            manager.Abort();
            MonitorClientRemoved?.Invoke(this, new MonitorClientRemovedEventArgs(new Guid(clientId)));
        }

        private void AddSite(ZalriVio.ConfigurationModels.Models.ClusterSites.ClusterSiteModel site)
        {
            lock (_sync)
            {
                if (_sites.ContainsKey(site.SiteId))
                    return;
                _sites[site.SiteId] = new ClusterSiteManager(this, site);
            }
            MonitorSiteAdded?.Invoke(this, new MonitorSiteAddedEventArgs(site.SiteId, site.SiteName, site.SiteDescription));
        }

        private void RemoveSite(string siteId)
        {
            lock (_sync)
            {
                if (!_sites.Remove(siteId))
                    return;
            }
            MonitorSiteRemoved?.Invoke(this, new MonitorSiteRemovedEventArgs(siteId));
        }

        private void StartRefreshTimer()
        {
            if (_refreshTimer != null)
                return;

            _refreshTimer = new System.Timers.Timer(_refreshMonitorsInterval);
            _refreshTimer.Elapsed += (s, e) =>
            {
                foreach (var monitor in GetMonitors())
                {
                    try
                    {
                        MonitorRefreshTimer?.Invoke(this, new MonitorClientUpdatedEventArgs(monitor.ServerFQDN, monitor.DomainFQDN, monitor.Port, monitor.ClientId, monitor.OrganizationName, monitor.IsIgnoreSolveSSLErrorsCOP));
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error while refreshing monitor " + monitor.ClientId, ex);
                    }
                }
            };
            _refreshTimer.Start();
        }

        #endregion

        #region Monitors and sites

        public WcfDorveTiaClientManager[] GetMonitors()
        {
            lock (_sync)
                return _monitors.Values.ToArray();
        }

        public ClusterSiteManager[] GetSites()
        {
            lock (_sync)
                return _sites.Values.ToArray();
        }

        public bool TryGetClientManager(string clientId, out WcfDorveTiaClientManager clientManager)
        {
            clientManager = null;
            if (string.IsNullOrEmpty(clientId))
                return false;
            lock (_sync)
                return _monitors.TryGetValue(clientId, out clientManager);
        }

        public bool TryGetSiteManager(string siteId, out ClusterSiteManager siteManager)
        {
            siteManager = null;
            if (string.IsNullOrEmpty(siteId))
                return false;
            lock (_sync)
                return _sites.TryGetValue(siteId, out siteManager);
        }

        /// <summary>
        /// The monitors of a site; false when the site has none.
        /// </summary>
        public bool TryGetMonitorsBySiteId(string siteId, out List<WcfDorveTiaClientManager> monitors)
        {
            lock (_sync)
                monitors = _monitors.Values.Where(m => m.ClientConfig != null && string.Equals(m.ClientConfig.ClusterSite, siteId, StringComparison.OrdinalIgnoreCase)).ToList();
            return monitors.Count > 0;
        }

        /// <summary>
        /// The monitor that holds the coordinator role, or null when none does.
        /// </summary>
        public WcfDorveTiaClientManager GetCoordinator()
        {
            return GetMonitors().FirstOrDefault(m => m.IsCoordinator);
        }

        public bool MonitorClientExistByFQDN(string fqdn)
        {
            return GetMonitors().Any(m => string.Equals(m.ServerFQDN, fqdn, StringComparison.OrdinalIgnoreCase));
        }

        public bool IsMonitorInConfiguration(string clientId)
        {
            WcfDorveTiaClientManager manager;
            return TryGetClientManager(clientId, out manager);
        }

        /// <summary>
        /// Whether the monitor's service process was last seen running.
        /// </summary>
        public bool CheckServiceProcessState(string clientId)
        {
            WcfDorveTiaClientManager manager;
            return TryGetClientManager(clientId, out manager) && manager.IsRunning;
        }

        /// <summary>
        /// Takes monitors out of the configuration; each leaves the manager when the configuration
        /// reports it deleted. deleteProfileFolder asks the monitor to remove its profile folder.
        /// </summary>
        public void RemoveMonitorClients(List<Guid> clientIds, bool deleteProfileFolder)
        {
            foreach (Guid id in clientIds)
            {
                string clientId = id.ToString();
                WcfDorveTiaClientManager manager;
                if (TryGetClientManager(clientId, out manager))
                    manager.DeleteProfile = deleteProfileFolder;

                _monitorClientsComponent.DeleteMonitorClient(clientId, false).ContinueWith(t =>
                    log.Error("Error while removing monitor " + clientId, t.Exception), System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        #endregion

        #region Monitor requests

        public LoginInfoResponse GetLoginInfo(GetLoginInfoRequest request, string clientId)
        {
            WcfDorveTiaClientManager client;
            return TryGetClientManager(clientId, out client) ? client.GetLoginInfo(request) : null;
        }

        public GetVersionInfoResponse GetVersionInfo(GetVersionInfoRequest request, string clientId)
        {
            WcfDorveTiaClientManager client;
            return TryGetClientManager(clientId, out client) ? client.GetVersionInfo(request) : null;
        }

        public LoginSettingsResponse SetLoginSettings(SetLoginSettingsRequest request, string clientId)
        {
            WcfDorveTiaClientManager client;
            return TryGetClientManager(clientId, out client) ? client.SetLoginSettings(request) : null;
        }

        public PrivateConfigurationSettingsResponse GetPrivateConfigurationSettings(PrivateConfigurationSettingsRequest request, string clientId)
        {
            WcfDorveTiaClientManager client;
            return TryGetClientManager(clientId, out client) ? client.GetPrivateConfigurationSettings(request) : null;
        }

        public PrivateConfigurationSettingsResponse SetPrivateConfigurationSettings(PrivateConfigurationSettingsRequest request, string clientId)
        {
            WcfDorveTiaClientManager client;
            return TryGetClientManager(clientId, out client) ? client.SetPrivateConfigurationSettings(request) : null;
        }

        public MonitorBaseResponse CheckStatus(WcfDorveTiaClientManager client)
        {
            return client?.CheckStatus(new MonitorBaseRequest());
        }

        /// <summary>
        /// Removes from the monitor the errors that a response reported.
        /// </summary>
        public void CleanErrors(WcfDorveTiaClientManager client, MonitorBaseResponse response)
        {
            if (client == null || response == null || !response.HasMessages || response.MonitorErrorsInfo?.AllErrors == null)
                return;

            client.CleanErrors(new CleanErrorsRequest { ErrorsToRemove = response.MonitorErrorsInfo.AllErrors.Select(e => e.ID).ToList() });
        }

        /// <summary>
        /// A monitor belongs to this organization when it has none yet or has the signed-in
        /// user's.
        /// </summary>
        public bool ValidateOrganization(Guid organizationId)
        {
            if (organizationId == Guid.Empty)
                return true;
            var user = paConsoleEngine?.CurrentUserInfo;
            return user != null && user.OrgId == organizationId;
        }

        /// <summary>
        /// A monitor needs an upgrade when it runs an older version than this console, or one
        /// that cannot be read.
        /// </summary>
        public bool UpgradeNeeded(string runningVersion)
        {
            Version running;
            if (string.IsNullOrEmpty(runningVersion) || !Version.TryParse(runningVersion, out running))
                return true;
            return running < typeof(BelmeZoManager).Assembly.GetName().Version;
        }

        /// <summary>
        /// The text shown for a monitor's errors: their descriptions, one a line.
        /// </summary>
        public static string ErrorResolve(MonirtorErrorsInfo errorsInfo)
        {
            if (errorsInfo?.AllErrors == null || errorsInfo.AllErrors.Count == 0)
                return string.Empty;
            return string.Join(Environment.NewLine, errorsInfo.AllErrors.Select(e => string.IsNullOrEmpty(e.Description) ? e.Title : e.Description));
        }

        #endregion
    }
}
