/*
 * Collects stat models and routes stats, events and errors to a primary reporter and an optional
 * second Splunk reporter. Reporters are created in OnSessionCreated. A custom reporter set earlier
 * through SetCustomEventReporter is kept. Otherwise a registry flag picks either a log4net
 * reporter or a Splunk reporter built from the session's StatsLogger entry, and a second registry
 * flag adds the external Splunk reporter. The constructor registers a "setup" stat model whose
 * state object is filled from cluster configuration during session creation. Cluster coordinator
 * events rebuild reporter parameters so they carry the current coordinator ID, and OnSessionEnded
 * detaches those handlers and lets the next session initialize again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using log4net;
using Microsoft.Win32;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.ActivityMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.Core.Common;
using CalnoRix.Core.Services;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Stats
{
    using CalnoRix.Common;
    using SplunkReporter;
    using UserManagement.DataContracts;

    /// <summary>
    ///     The cluster stats controller. </summary>
    /// <seealso cref="IStatsController"/>
    /// <seealso cref="ICloudServicesConsumer"/>
    public class StatsController : IStatsController, ICloudServicesConsumer
    {
        #region Private Fields

        /// <summary>
        /// Machine name captured in OnSessionCreated and handed to the reporters as their host.
        /// </summary>
        private string _hostName;
        private ZalriVioSession _currentSession;
        /// <summary>
        /// Primary reporter: either the custom one from SetCustomEventReporter or the log4net or
        /// Splunk reporter created in OnSessionCreated.
        /// </summary>
        private IManagerReporter _rptr;
        /// <summary>
        /// Second Splunk reporter, created only when the external reporting registry flag is 1;
        /// every call on it is null-conditional.
        /// </summary>
        private IManagerReporter _outsideReporter;
        private MonitorCluster _cluster;
        /// <summary>
        /// True when the HKLM ForceUsingLog4Net value is 1; it picks log4net over Splunk both when
        /// the reporter is created and when its parameters are rebuilt.
        /// </summary>
        private bool _isConsoleSession;

        private const string REGISTRY_PATH = @"SOFTWARE\CalnoRix\ZalriVio";
        private const string FORCE_USING_LOGGER = "ForceUsingLog4Net";

        /// <summary>
        /// Set when a custom reporter is supplied, so that OnSessionCreated keeps it and builds no
        /// default reporter.
        /// </summary>
        private bool _forceUsingLog4Net = false;

        /// <summary>
        /// Guarded by _syncLock so that only one OnSessionCreated call per session does the setup;
        /// OnSessionEnded clears it.
        /// </summary>
        private bool _initialized = false;
        private object _syncLock;

        private string _localNode;
        private string _orgId;

        /// <summary>
        /// Same instance as the "setup" stat model's State, so filling it in OnSessionCreated
        /// changes what that model reports.
        /// </summary>
        private ClusterConfigState _stateModel;
        /// <summary>
        /// Models published by ReportStats(StatsUpdateType) and searched by GetStatModel.
        /// </summary>
        private ConcurrentSet<IStatModel> _stats = new ConcurrentSet<IStatModel>();

        public StatsController()
        {
            _syncLock = new object();

            // Registers the setup model at construction, so it is in _stats before any session
            // starts.
            SetupStatModel();
        }

        #endregion

        private static ILog _log = LogManager.GetLogger("Monitor.Stats");

        #region Keys

        /// <summary>
        /// Gets the indicator that defines the event.
        /// </summary>
        public const string EventKey = "event";
        /// <summary>
        /// Gets the indicator representing the Splunk Events volume index.
        /// </summary>
        public const string IndexKey = "index";
        /// <summary>
        /// Gets the indicator representing the data input type.
        /// </summary>
        public const string SourceTypeKey = "sourcetype";
        /// <summary>
        /// Gets the indicator representing the source for the data.
        /// </summary>
        public const string SourceKey = "source";
        /// <summary>
        /// Gets the indicator representing the time formatted in Splunk Events format.
        /// </summary>
        public const string TimeKey = "time";
        /// <summary>
        /// Gets the indicator representing the host id.
        /// </summary>
        public const string HostKey = "host";
        /// <summary>
        /// Structured stats module indicator.
        /// </summary>
        public const string ModuleKey = "module";
        /// <summary>
        /// Gets the indicator for the event name.
        /// </summary>
        public const string EventNameKey = "eventName";
        /// <summary>
        /// Gets the indicator representing the log Message.
        /// </summary>
        public const string MessageKey = "message";
        /// <summary>
        /// Structured Org field indicator.
        /// </summary>
        public const string OrgKey = "org";
        /// <summary>
        /// Structured Node field indicator.
        /// </summary>
        public const string NodeKey = "node";
        /// <summary>
        /// Structured Org name field indicator.
        /// </summary>
        public const string OrgNameKey = "orgName";
        /// <summary>
        /// Structured coordinator field indicator.
        /// </summary>
        public const string CoordinatorKey = "coordinator";
        /// <summary>
        /// Source fallback value
        /// </summary>
        public const string SPULNKSOURCE = " HEC:RT:Monitor";
        /// <summary>
        /// Relevant event time
        /// </summary>
        public const string StartTime = "startTime";

        #endregion

        #region Public Methods

        /// <summary>
        ///     Gets the <see cref="StatsController"/> singleton instance.
        /// </summary>
        /// <returns>
        ///     The <see cref="StatsController"/> singleton.
        /// </returns>
        /// <seealso cref="ServiceDirector"/>
        public static IStatsController GetController()
        {
            return ServiceDirector.TryGetService<IStatsController>();
        }

        /// <summary>
        /// Add a new <see cref="IStatModel"/> to be reported with the common reporters.
        /// </summary>
        /// <param name="model">
        /// The <see cref="IStatModel"/> to be added.
        /// </param>
        /// <seealso cref="RemoveStat"/>
        public void AddStat(IStatModel model)
        {
            _stats.Add(model);
        }

        /// <summary>
        /// remove a <see cref="IStatModel"/> from the common reporters.
        /// </summary>
        /// <param name="model">
        /// The <see cref="IStatModel"/> to be removed.
        /// </param>
        /// <seealso cref="AddStat"/>
        public void RemoveStat(IStatModel model)
        {
            var removed = _stats.Remove(model);
        }

        /// <summary>
        /// returns a list of <see cref="IStatModel"/> that the controller holds.
        /// </summary>
        public IEnumerable<IStatModel> GetStats()
        {
            // Returns the live set itself, so callers enumerate whatever it holds at that moment.
            return _stats;
        }

        /// <summary>
        /// Sets a custom reporter to be used instead of the default one.
        /// </summary>
        public void SetCustomEventReporter(IManagerReporter reporter)
        {
            _rptr = reporter;
            // A non-null reporter stops OnSessionCreated from building a default reporter, and
            // passing null allows it again for the next session. If this is called after session
            // creation, it simply replaces _rptr.
            _forceUsingLog4Net = reporter != null;
        }

        /// <summary>
        /// Determines weather the registry Force using logger is true
        /// </summary>
        private bool IsForceUsingLog4Net()
        {
            try
            {
                // A missing key, a missing value (read as 0), any value other than 1, or any
                // exception while reading all give false.
                using (var calnorixKey = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH))
                {
                    if (calnorixKey == null)
                        return false;

                    var isForceUsingLog4Net = Convert.ToInt32(calnorixKey.GetValue(FORCE_USING_LOGGER, 0));
                    return isForceUsingLog4Net == 1;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Publishes the maintained stats using the current reporters.
        /// </summary>
        public void ReportStats(StatsUpdateType updateType)
        {
            // Does nothing until OnSessionCreated has built the reporters and assigned
            // _currentSession.
            if (_currentSession == null)
            {
                return;
            }

            // Groups the models by Level: for example, three models at levels 1, 1 and 2 give two
            // groups. LINQ grouping is deferred, so each reporter enumerates _stats when it reads
            // the groups.
            var stats = GetStats().GroupBy(t => t.Level);
            _rptr.ReportStats(stats, updateType);
            _outsideReporter?.ReportStats(stats, updateType);
        }

        public void ReportStats(IEnumerable<IStatModel> statModels)
        {
            if (_currentSession == null)
            {
                return;
            }

            // Caller-supplied models are grouped the same way and always reported as a Full
            // update.
            var stats = statModels.GroupBy(t => t.Level);
            _rptr.ReportStats(stats, StatsUpdateType.Full);
            _outsideReporter?.ReportStats(stats, StatsUpdateType.Full);
        }

        /// <summary>
        /// Publishes error report.
        /// </summary>
        public void ReportError(string eventName, string module = null, string message = null, Exception exp = null, params Tuple<string, object>[] args)
        {
            try
            {
                // Exceptions from either reporter are swallowed so reporting never fails the
                // caller, and a null reporter is skipped.
                _rptr?.ReportError(eventName, module, message, exp, args);
                _outsideReporter?.ReportError(eventName, module, message, exp, args);
            }
            catch { }
        }

        /// <summary>
        /// Publishes event report.
        /// </summary>
        public void ReportEvent(string eventName, string module = null, string message = null, params Tuple<string, object>[] args)
        {
            try
            {
                // Forwards and swallows exceptions the same way as ReportError, without an
                // exception argument.
                _rptr?.ReportEvent(eventName, module, message, args);
                _outsideReporter?.ReportEvent(eventName, module, message, args);
            }
            catch { }
        }

        #region ICloudServicesConsumer members implementation

        public void UpdateAvailableServers(ZalriVioSession session)
        {
            return;
        }

        public void OnSessionInitialized(ZalriVioSession session)
        {
            return;
        }

        public void OnSessionCreated(ZalriVioSession session)
        {
            // Checking and setting the flag under the lock lets only the first call per session
            // run the setup below; later calls return until OnSessionEnded clears the flag.
            lock (_syncLock)
            {
                if (_initialized)
                    return;

                _initialized = true;
            }
            // Host, org and local node are set before any reporter is built, because the parameter
            // builders read them.
            _hostName = Environment.MachineName;
            OrgId = session.OrganizationContext.Organization.OrganizationId.ToString();

            var clusterController = ServiceDirector.TryGetService<IClusterController>();
            if (clusterController != null)
            {
                _cluster = clusterController.Cluster;
                LocalNode = _cluster.LocalNode.ID;

                // Both events rebuild the reporter parameters with the new coordinator ID;
                // OnSessionEnded removes these handlers.
                _cluster.CoordinatorIsUnavailable += OnCoordinatorIsUnavailable;
                _cluster.ClusterJoined += OnClusterJoined;

                var monitorConfigListener = clusterController.FindComponent<IMonitorsConfigurationListener>();
                if (monitorConfigListener != null)
                {
                    // Fills the shared state object behind the setup stat model. The site config
                    // is looked up by the monitor's cluster site, and null is passed when there is
                    // no monitor config.
                    _stateModel.MonitorConfig = monitorConfigListener.GetMonitorConfig(LocalNode);
                    _stateModel.SiteConfig = monitorConfigListener.GetSiteConfig(_stateModel.MonitorConfig?.ClusterSite);
                    _stateModel.ConfigComponent = monitorConfigListener;
                }
            }

            // check if we are forcing use of log4net. 
            if (!_forceUsingLog4Net)
            {
                // _isConsoleSession also decides the parameter type used in later rebuilds, and it
                // is only set when this controller builds the reporter itself.
                _isConsoleSession = IsForceUsingLog4Net();
                if (_isConsoleSession)
                {
                    InitializeLog4NetReporter();
                }
                else
                {
                    // Falls back to log4net if building the Splunk reporter throws.
                    InitializeSplunkReporter(session);
                }
            }

            var appendSplunkExternalService = "";
            var splunkExternalServicePort = 0;
            // The out values are read whether or not the flag is set; the proxy value is passed on
            // and later compared with 1.
            if (GetExternalServicesData(out appendSplunkExternalService, out splunkExternalServicePort))
            {
                InitializeSplunkCustomerReporter(session, appendSplunkExternalService, splunkExternalServicePort);
            }

            // Assigned only after the reporters exist, which lets ReportStats run; the SystemLoad
            // event then carries org name, app version and user identity.
            _currentSession = session;
            ReportEvent("SystemLoad", null, null, new Tuple<string, object>(OrgNameKey, session.OrganizationContext.Organization.OrganizationName),
                new Tuple<string, object>("appversion", Utils.Version),
                new Tuple<string, object>("userIdentity", new DirectoryIdentity<string, bool>(UserTokens.CurrentUserDisplayName, UserTokens.IdentityFromADConnection)));
        }

        private void InitializeSplunkCustomerReporter(ZalriVioSession currentSession, string externalService, int ips)
        {
            try
            {
                // The proxy is used only when the flag is 1; for example,
                // ReportToExternalSplunkOverProxy set to 0 sends directly. Any failure is logged
                // and not rethrown.
                var parameters = CreateParamsFromSplunkUrl(externalService, currentSession, ips == 1);
                _outsideReporter = new SplunkManager();
                _outsideReporter.InitManager(parameters);
            }
            catch (Exception ex)
            {
                _log.Error("Cannot init customer splunk service", ex);
            }
        }

        /// <summary>
        /// Checks to see 2 keys in registry to set external reporter service.
        /// </summary>
        /// <returns>If it exists and is set to 1, returns true</returns>
        private bool GetExternalServicesData(out string ipsExternalServicesValue, out int proxyUsageValue)
        {
            // All three values come from HKCU MonitorSvc; missing values default to 0 or an empty
            // string.
            var availableKey = @"HKEY_CURRENT_USER\Software\CalnoRix\ZalriVio\MonitorSvc";
            var isExternalsServicesExists = RegistryUtils.GetValueOrDefault(availableKey, "ReportToExternalSplunk", 0);
            ipsExternalServicesValue = RegistryUtils.GetValueOrDefault(availableKey, "ExternalSplunkParameters", string.Empty);
            proxyUsageValue = RegistryUtils.GetValueOrDefault(availableKey, "ReportToExternalSplunkOverProxy", 0);
            // Only exactly 1 turns on the external reporter; 2 or any other value does not.
            if (isExternalsServicesExists == 1)
            {
                return true;
            }
            return false;
        }

        private void SetupStatModel()
        {
            // Builds module "setup" with site, template and monitor-count keys, each read from
            // ClusterConfigState through a lambda.
            var model = new ModelBuilder<ClusterConfigState>()
                .Module("setup")
                .AppendKeyValue("siteId", m => m.SiteId)
                .AppendKeyValue("site", m => m.SiteName)
                .AppendKeyValue("template", m => m.ClusterTemplate)
                .AppendKeyValue("monitors", m => m.MonitorCount)
                .BuildStatModel();

            AddStat(model);
            // Keeps the model's own state object so that OnSessionCreated can fill it in later.
            _stateModel = model.State;
        }

        private void OnCoordinatorIsUnavailable(object sender, EventArgs e)
        {
            UpdateCoordinatorIdAndRebuildSplunkEvents();
        }

        private void OnClusterJoined(object sender, EventArgs e)
        {
            UpdateCoordinatorIdAndRebuildSplunkEvents();
        }

        /// <summary>
        /// Updates Splunk events to carry the current value of the cluster coordinator ID in their parameters.
        /// </summary>
        private void UpdateCoordinatorIdAndRebuildSplunkEvents()
        {
            // Rebuilds parameters in the same form the primary reporter was created with, picking
            // up the current CoordinatorNode. Both reporters receive the same parameter object,
            // and any exception is swallowed.
            try
            {
                SplunkReporter.IParameter paramsParameter = null;
                if (_isConsoleSession)
                {
                    paramsParameter = CreateLog4NetParams();
                }
                else
                {
                    paramsParameter = CreateParamsFromCurrentSession(_currentSession);
                }

                _rptr.UpdateParams(paramsParameter);
                _outsideReporter?.UpdateParams(paramsParameter);
            }
            catch { }
        }

        private void InitializeLog4NetReporter()
        {
            // Log4net parameters need no session; CoordinatorNode is null until a cluster with a
            // coordinator is known.
            var parameters = CreateLog4NetParams();
            _rptr = new Log4NetManager();
            _rptr.InitManager(parameters);
        }

        private Log4NetParams CreateLog4NetParams()
        {
            return new Log4NetParams
            {
                CoordinatorNode = CoordinatorNode,
                hostName = _hostName,
                LocalNode = LocalNode,
                OrgId = OrgId
            };
        }

        private void InitializeSplunkReporter(ZalriVioSession currentSession)
        {
            try
            {
                var parameters = CreateParamsFromCurrentSession(currentSession);

                _rptr = new SplunkManager();
                _rptr.InitManager(parameters);
            }
            catch (Exception ex)
            {
                _log.Error("Cannot init splunk service", ex);
                InitializeLog4NetReporter();
            }
        }

        private SplunkParams CreateParamsFromCurrentSession(ZalriVioSession session)
        {
            var servicesUrl = session.OrganizationContext.OrgInfo.ServicesUrl;
            // Without a StatsLogger entry the result is null, and the reporter is initialized or
            // updated with that null.
            if (!servicesUrl.ContainsKey("StatsLogger"))
            {
                return null;
            }

            var statsLogger = servicesUrl["StatsLogger"];
            // The session's own Splunk endpoint is always built with the proxy option on.
            return CreateParamsFromSplunkUrl(statsLogger, session, true);
        }

        private SplunkParams CreateParamsFromSplunkUrl(string splunkUrl, ZalriVioSession session, bool useProxy)
        {
            SplunkParams parameter = new SplunkParams();

            // The expected format is four comma-separated fields: url, token, source type and
            // index.
            var paramList = splunkUrl.Split(',');
            if (string.IsNullOrEmpty(splunkUrl))
            {
                parameter.IsServiceInitialize = false;
                return parameter;
            }

            // Any other field count, for example "url,token,type" with three fields, gives
            // parameters marked as not initialized instead of throwing.
            if (paramList == null || paramList.Length != 4)
            {
                parameter.IsServiceInitialize = false;
                return parameter;
            }

            OrganizationInfo org = session.OrganizationContext.Organization;
            parameter.OrganizationId = org.OrganizationId.ToString();
            parameter.OrganizationName = org.OrganizationName;

            // For "u,t,s,i": ServiceUrl is u, Token is t, SourceType is s and Index is i.
            parameter.ServiceUrl = paramList[0];
            parameter.Token = paramList[1];
            parameter.SourceType = paramList[2];
            parameter.Index = paramList[3];
            parameter.Host = HostName;
            parameter.Source = SPULNKSOURCE;
            parameter.NodeId = LocalNode;
            parameter.IsServiceInitialize = true;
            parameter.CoordinatorId = CoordinatorNode;

            // Creates an HttpReporter with the token and the optional proxy when no Service is
            // set; otherwise updates the existing Service with the token.
            if (parameter.Service == null)
            {
                IWebProxy proxy = null;
                if (useProxy)
                {
                    // The proxy comes from the web services controller's settings for the target
                    // URL.
                    proxy = ((IWebServicesController)WebServicesController.Controller).ApplyProxySettings(parameter.ServiceUrl);
                }
                parameter.Service = new HttpReporter(parameter.Token, proxy);
            }
            else
            {
                parameter.Service.UpdateReporter(parameter.Token);
            }

            return parameter;
        }

        public void OnSessionEnded(ZalriVioSession session)
        {
            // Clearing the flag lets the next OnSessionCreated run its setup again; the reporters
            // and _currentSession keep their current values.
            lock (_syncLock)
            {
                _initialized = false;
            }

            // Unsubscribing keeps the handlers from piling up when the next session subscribes
            // again.
            if (_cluster != null)
            {
                _cluster.CoordinatorIsUnavailable -= OnCoordinatorIsUnavailable;
                _cluster.ClusterJoined -= OnClusterJoined;
            }
        }
        #endregion

        #region IStatsController implementation
        public void Flush()
        {
            try
            {
                // Flushes both reporters, skipping null ones and swallowing exceptions.
                _rptr?.Flush();
                _outsideReporter?.Flush();
            }
            catch { }
        }

        public T GetStatModel<T>(string modelName) where T : class
        {
            // Takes the first model whose Module matches the name. A wrong T makes the cast null,
            // so both a missing name and a type mismatch return null.
            var statModel = _stats.FirstOrDefault(t => t.Module.Equals(modelName)) as StatModel<T>;
            if (statModel == null)
                return default(T);

            return statModel.State;
        }
        #endregion

        #endregion

        public string HostName => _hostName;

        public string LocalNode { get => _localNode; private set => _localNode = value; }
        /// <summary>
        /// Null when there is no cluster or no coordinator yet.
        /// </summary>
        public string CoordinatorNode => _cluster?.Coordinator?.ID;
        public string OrgId { get => _orgId; set => _orgId = value; }

        /// <summary>
        /// Backing state for the setup stat model; each derived property gives null or 0 when its
        /// configuration is missing.
        /// </summary>
        private class ClusterConfigState
        {
            public IMonitorsConfigurationListener ConfigComponent { get; set; }

            public MonitorClientModel MonitorConfig { get; set; }

            public ClusterSiteModel SiteConfig { get; set; }

            public string SiteId => SiteConfig?.SiteId;

            public string SiteName => SiteConfig?.SiteName;

            public string ClusterTemplate => MonitorConfig?.ClusterTemplate;

            /// <summary>
            /// 0 when no configuration listener was found.
            /// </summary>
            public int MonitorCount => ConfigComponent?.GetMonitorCount() ?? 0;
        }
    }
}
