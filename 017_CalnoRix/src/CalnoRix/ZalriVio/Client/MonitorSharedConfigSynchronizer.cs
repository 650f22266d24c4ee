/*
 * Keeps a monitor node's private configuration and DS cache in step with the shared public
 * configuration. It covers AD connections, SMTP servers, advanced agent settings, proxy settings,
 * export schedules and export-schedule credentials. Once the public configuration has loaded and
 * LocalNodeConfig appears, it subscribes to the settings components' add/update/remove events and
 * runs one LoadPublicConfig pass. Each later change is scope-checked, mapped to a local model,
 * written to _privateConfiguration or dsCache, saved, and announced through this class's own
 * change events. Items whose keychain credentials have not arrived yet are parked in the _failed*
 * dictionaries and flagged by the _pending* fields. A background job repeats every ten seconds,
 * applies whatever became available, and aborts itself when no pending flag remains set.
 */
using log4net;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.Common;
using CalnoRix.Communication;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Security;
using CalnoRix.Core.Services;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.Threading;
using CalnoRix.Threading.Jobs;
using CalnoRix.Threading.Runspaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Text;
using SharedConfigModels = ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;

namespace CalnoRix.ZalriVio.Client
{
    public class MonitorSharedConfigSynchronizer : IMonitorSharedConfigSynchronizer, ICloudServicesConsumer
    {
        /// <summary>
        /// Source name passed with every sync error this class adds to _errorProvider.ErrorBuffer,
        /// so those errors can be told apart from other producers.
        /// </summary>
        private const string EVENT_SOURCE = "Monitor Shared Config Synchronizer";
        /// <summary>
        /// General debug and error logger for this class; the mspLogger on the next line receives
        /// only the "For QA" lines that trace AD connections being set, applied or removed.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("MonitorSharedConfigLogger");
        private static readonly ILog logToCloudTraceLog = LogManager.GetLogger("mspLogger");
        private IAgentsManager _agentManager;
        private IPrivateConfiguration _privateConfiguration;
        private IErrorProvider _errorProvider;
        private readonly IAdConnectionsComponent _adConnectionsComponent;
        private readonly ISmtpSettingsComponent _smtpSettingsComponent;
        private readonly IAdvancedSettingsComponent _advancedSettingsComponent;
        private readonly IProxySettingsComponent _proxySettingsComponent;
        private readonly IExportScheduleConfigComponent _exportScheduleConfigComponent;
        private readonly IExportScheduleCredentialsComponent _exportScheduleCredentialsComponent;
        private readonly ISharedCredentialsComponent _sharedCredentialsComponent;
        private ConfigurationManager _configurationManager;
        /// <summary>
        /// Maps a shared-config ResourceId to the mapped AD connections still waiting for their
        /// keychain credentials. AddToFailedAdConnectionSettings fills it and
        /// HandleADConnectionSyncFailed drains it, both while holding the lock on this dictionary.
        /// A key is dropped once its list is empty.
        /// </summary>
        private readonly Dictionary<string, List<DS.ADConnection>> _failedADConnectionSync = new Dictionary<string, List<DS.ADConnection>>();
        /// <summary>
        /// Same shape as the AD dictionary above, for SMTP server settings whose credentials are
        /// missing, have no password, or are older than the last monitor credential update.
        /// </summary>
        private readonly Dictionary<string, List<LocalSMTPServerSettings>> _failedSMTPSettingsSync = new Dictionary<string, List<LocalSMTPServerSettings>>();
        /// <summary>
        /// ResourceId to export schedule entries held back while the export-schedule credentials
        /// are pending; HandleExportScheduleSettingsSyncFailed flushes every list into the private
        /// configuration at once and then clears the dictionary.
        /// </summary>
        private readonly Dictionary<string, List<ExportAutomaticConfig>> _failedExportScheduleSettingsSync = new Dictionary<string, List<ExportAutomaticConfig>>();
        /// <summary>
        /// Runspace created once in the constructor; each retry job is created on it, and
        /// _syncMonitorSharedConfigJob stays null until the first retry is needed.
        /// </summary>
        private BackgroundWorkerRunspace _monitorSharedConfigSynchronizerRunspace;
        private ActionJob _syncMonitorSharedConfigJob;
        /// <summary>
        /// Period of the retry job in seconds; the constructor sets it to 10 and
        /// StartSyncMonitorSharedConfig reads it.
        /// </summary>
        private int _syncRepetitionIntervalSec;
        /// <summary>
        /// Both are captured from LocalNodeConfig in the PublicConfigurationLoaded handler. Until
        /// then _monitorId is null, which makes LoadProxySettings return early. _fqdn falls back to
        /// an empty string when the node has no FQDN, and SetExportScheduleCreds writes it as the
        /// report file name prefix.
        /// </summary>
        private string _monitorId;
        private string _fqdn;
        /// <summary>
        /// True only while one FailedADConnectionSyncRetryLoop pass is running; a pass that finds
        /// it already true returns at once. While it is true, LoadADConnections and
        /// LoadExportScheduleCreds do not divert items with missing credentials and go on to apply
        /// them.
        /// </summary>
        private bool _shouldSyncFromConfiguration;
        /// <summary>
        /// Set by any retry handler that applied at least one parked item during the current pass.
        /// The loop then saves the private configuration once, and its finally block clears the
        /// flag. HandleSMTPSettingsSyncFailed also reads it, so it fires SMTP changed even when
        /// only an earlier handler in the same pass set it.
        /// </summary>
        private bool _canSyncFailedAds;
        /// <summary>
        /// One flag per kind of outstanding credential. ShouldContinueRetryLoop ORs all six, so any
        /// flag left true keeps the retry job repeating. _pendingReportCredentials marks export
        /// schedule entries parked in _failedExportScheduleSettingsSync rather than a keychain item
        /// of its own.
        /// </summary>
        private bool _pendingPrimaryAdCredentials;
        private bool _pendingProxyCredentials;
        private bool _pendingAdsCredentials;
        private bool _pendingSmtpCredentials;
        private bool _pendingReportCredentials;
        private bool _pendingExportScheduleCredentials;
        /// <summary>
        /// Backing delegates for the public events below. Each is invoked after the matching change
        /// has been applied and SavePrivateConfigurationOrRunSyncJob has run.
        /// </summary>
        private EventHandler<EventArgs> _activeDirectoryConnectionsChanged;
        private EventHandler<EventArgs> _sMTPSettingsChanged;
        private EventHandler<EventArgs> _advancedSettingsChanged;
        private EventHandler<EventArgs> _proxySettingsChanged;
        private EventHandler<EventArgs> _exportScheduleConfigChanged;
        private EventHandler<EventArgs> _exportScheduleCredentialsConfigChanged;
        /// <summary>
        /// Supplies PublicConfiguration (subscribed in the constructor), MonitorClientsComponent
        /// for proxy lookups, IsMonitor for site scope checks, and ForceLog.
        /// </summary>
        private paConsoleEngine _engine = null;
        public event EventHandler<EventArgs> ActiveDirectoryConnectionsChanged { add { _activeDirectoryConnectionsChanged += value; } remove { _activeDirectoryConnectionsChanged -= value; } }
        public event EventHandler<EventArgs> SMTPSettingsChanged { add { _sMTPSettingsChanged += value; } remove { _sMTPSettingsChanged -= value; } }
        public event EventHandler<EventArgs> AdvancedSettingsChanged { add { _advancedSettingsChanged += value; } remove { _advancedSettingsChanged -= value; } }
        public event EventHandler<EventArgs> ProxySettingsChanged { add { _proxySettingsChanged += value; } remove { _proxySettingsChanged -= value; } }
        public event EventHandler<EventArgs> ExportScheduleConfigChanged { add { _exportScheduleConfigChanged += value; } remove { _exportScheduleConfigChanged -= value; } }
        public event EventHandler<EventArgs> ExportScheduleCredentialsConfigChanged { add { _exportScheduleCredentialsConfigChanged += value; } remove { _exportScheduleCredentialsConfigChanged -= value; } }
        /// <summary>
        /// Set once by the constructor. When false, the PublicConfigurationLoaded handler and every
        /// component change handler return without doing anything, so nothing is subscribed or
        /// synced.
        /// </summary>
        private bool isMonitor { get; set; } = false;
        /// <summary>
        /// Organization id of the current session, re-read from ZalriVioSession.Current on every
        /// access. It serves as the organization-level resource id in proxy resolution and in
        /// IsResourceIdInScope.
        /// </summary>
        public string OrgId => ZalriVioSession.Current.OrganizationContext.Organization.OrganizationId.ToString();

        /// <summary>
        /// Only stores dependencies and hooks PublicConfigurationLoaded. No settings are read here;
        /// that waits for the handler, which first waits for LocalNodeConfig.
        /// </summary>
        public MonitorSharedConfigSynchronizer(paConsoleEngine engine, ConfigurationManager configurationManager, IPrivateConfiguration privateConfiguration,
            IAgentsManager agentManager, IErrorProvider errorProvider, IAdConnectionsComponent adConnectionsComponent,
            ISmtpSettingsComponent smtpSettingsComponent, IAdvancedSettingsComponent advancedSettingsComponent,
            IProxySettingsComponent proxySettingsComponent, IExportScheduleConfigComponent exportScheduleConfigComponent,
            IExportScheduleCredentialsComponent exportScheduleCredentialsComponent, ISharedCredentialsComponent sharedCredentialsComponent,
            bool isMonitor)
        {
            _privateConfiguration = privateConfiguration;
            _agentManager = agentManager;
            _configurationManager = configurationManager;
            engine.PublicConfiguration.PublicConfigurationLoaded += ConfigurationManager_PublicConfigurationLoaded;
            _syncRepetitionIntervalSec = 10;
            _shouldSyncFromConfiguration = false;
            // The runspace name is only a label; all retry jobs created by
            // StartSyncMonitorSharedConfig run on this single runspace.
            _monitorSharedConfigSynchronizerRunspace = RunspaceFactory.Create<BackgroundWorkerRunspace>("MonitorSharedConfigSynchronizer");
            this.isMonitor = isMonitor;
            _engine = engine;
            _errorProvider = errorProvider;
            _adConnectionsComponent = adConnectionsComponent;
            _smtpSettingsComponent = smtpSettingsComponent;
            _advancedSettingsComponent = advancedSettingsComponent;
            _proxySettingsComponent = proxySettingsComponent;
            _exportScheduleConfigComponent = exportScheduleConfigComponent;
            _exportScheduleCredentialsComponent = exportScheduleCredentialsComponent;
            _sharedCredentialsComponent = sharedCredentialsComponent;
        }

        /// <summary>
        /// Creates a new job that runs FailedADConnectionSyncRetryLoop. The job is configured while
        /// suspended to start after one second and repeat every _syncRepetitionIntervalSec seconds,
        /// then begun and resumed. Callers start it only when the field is null or the previous job
        /// is Aborted, and the new job replaces the field's reference.
        /// </summary>
        private void StartSyncMonitorSharedConfig()
        {
            _syncMonitorSharedConfigJob = _monitorSharedConfigSynchronizerRunspace.Create(FailedADConnectionSyncRetryLoop, null);
            _syncMonitorSharedConfigJob.Suspend();
            Job job = _syncMonitorSharedConfigJob.StartIn(TimeSpan.FromSeconds(1)).RepeatExecution(TimeSpan.FromSeconds(_syncRepetitionIntervalSec));
            _syncMonitorSharedConfigJob.Begin();
            _syncMonitorSharedConfigJob.Resume();
        }

        /// <summary>
        /// One retry pass, run by the repeating job. It gives each handler with a pending flag a
        /// chance to apply parked items whose credentials have arrived, saves if anything was
        /// applied, and stops the job once nothing is pending.
        /// </summary>
        private void FailedADConnectionSyncRetryLoop()
        {
            // Re-entry guard: if a pass is still running when the job fires again, this call
            // returns without touching any state.
            if (_shouldSyncFromConfiguration) return;

            try
            {
                _shouldSyncFromConfiguration = true;
                log.Debug("Handle sync failures");

                // Export schedule credentials are handled before export schedule settings because
                // HandleExportScheduleSettingsSyncFailed flushes its entries only once
                // _pendingExportScheduleCredentials is false. With this order, both can complete
                // in the same pass.
                if (_pendingProxyCredentials) HandleProxySettingsSyncFailed();
                if (_pendingAdsCredentials) HandleADConnectionSyncFailed();
                if (_pendingSmtpCredentials) HandleSMTPSettingsSyncFailed();
                if (_pendingExportScheduleCredentials) HandleExportScheduleCredsSyncFailed();
                if (_pendingReportCredentials) HandleExportScheduleSettingsSyncFailed();

                // A single save covers every handler that applied something in this pass, rather
                // than one save per settings kind.
                if (_canSyncFailedAds)
                {
                    log.Debug($"SyncFailedLoop - several settings succeded to sync, save to private configuration");
                    _privateConfiguration.SavePrivateConfiguration();
                }

                // With all six pending flags false, the job aborts itself; a later change that
                // parks an item starts a new job through SavePrivateConfigurationOrRunSyncJob or
                // LoadPublicConfig.
                if (ShouldContinueRetryLoop() == false)
                {
                    _syncMonitorSharedConfigJob.Abort(10000);
                    log.Debug($"All monitor shared settings are synced");
                }
            }
            catch (Exception ex)
            {
                // An exception ends only this pass; the job is not aborted here, so the next
                // repetition tries again.
                log.Error($"Failed to handle error on sync, ex = {ex.Message}");
            }
            finally
            {
                // Both flags are reset even after an exception, so the guard never stays stuck and
                // the next pass starts with no pending save.
                _canSyncFailedAds = false;
                _shouldSyncFromConfiguration = false;
            }
        }
        /// <summary>
        /// True while any credential kind is still outstanding, including the primary AD connection
        /// flag set by HandleAddOrEditPrimaryADConnection.
        /// </summary>
        private bool ShouldContinueRetryLoop()
        {
            return _pendingPrimaryAdCredentials || _pendingProxyCredentials || _pendingAdsCredentials || _pendingSmtpCredentials || _pendingExportScheduleCredentials || _pendingReportCredentials;
        }

        /// <summary>
        /// Runs when the engine's public configuration has loaded; it does nothing on non-monitor
        /// nodes. Being async void, exceptions from the awaited wait are not returned to the event
        /// raiser.
        /// </summary>
        protected async void ConfigurationManager_PublicConfigurationLoaded(object sender, EventArgs e)
        {
            if (!isMonitor)
                return;

            // Polls IsLocalNodeConfigAvailable with arguments 1000 and 60000, matching the
            // one-minute wait named in the error log below. Scope checks and _monitorId need
            // LocalNodeConfig, so without it nothing is subscribed or loaded.
            if (await TaskUtils.WaitUntil(IsLocalNodeConfigAvailable, 1000, 60000))
            {
                // Handlers are attached before the initial load, so changes arriving during or
                // after LoadPublicConfig reach the same apply paths. Advanced settings and
                // export-schedule credentials get update handlers only.
                _adConnectionsComponent.ObjectAdded += OnADConnectionObjectAdded;
                _adConnectionsComponent.ObjectUpdated += OnADConnectionObjectUpdated;
                _adConnectionsComponent.ObjectRemoved += OnADConnectionsObjectRemoved;
                _smtpSettingsComponent.ObjectAdded += OnSMTPSettingsObjectAdded;
                _smtpSettingsComponent.ObjectUpdated += OnSMTPSettingsObjectUpdated;
                _smtpSettingsComponent.ObjectRemoved += OnSMTPSettingsObjectRemoved;
                _advancedSettingsComponent.ObjectUpdated += OnAdvancedSettingsObjectUpdated;
                _proxySettingsComponent.ObjectAdded += OnProxySettingsObjectAdded;
                _proxySettingsComponent.ObjectUpdated += OnProxySettingsObjectUpdated;
                _proxySettingsComponent.ObjectRemoved += OnProxySettingsObjectRemoved;
                _exportScheduleConfigComponent.ObjectAdded += OnExportScheduleConfigObjectAdded;
                _exportScheduleConfigComponent.ObjectUpdated += OnExportScheduleConfigObjectUpdated;
                _exportScheduleConfigComponent.ObjectRemoved += OnExportScheduleConfigObjectRemoved;
                _exportScheduleCredentialsComponent.ObjectUpdated += OnExportScheduleCredentialsConfigObjectUpdated;

                // Captured here because LoadProxySettings, LoadExportScheduleCreds and
                // SetExportScheduleCreds read these fields; ServrFQDN falls back to an empty
                // string.
                _monitorId = _configurationManager.LocalNodeConfig?.ClientId;
                _fqdn = _configurationManager.LocalNodeConfig?.ServrFQDN ?? string.Empty;
                LoadPublicConfig();
            }
            else
            {
                log.Error("Failed to start MonitorSharedConfiguration sync because monitor client not exists after 1 min wait.");
            }
        }

        /// <summary>
        /// Applies every settings kind from the components' current objects, then either starts the
        /// retry job or saves. Any exception is logged and stops the rest of the sequence.
        /// </summary>
        public void LoadPublicConfig()
        {
            try
            {
                log.Debug($"Load public configuration");
                // LoadExportScheduleCreds runs before LoadExportScheduleSettings, so the
                // pending-credentials flag is already set when schedule entries are decided
                // between applying and parking.
                LoadADConnections(GetMonitorADConnection());
                LoadSMTPSettings();
                LoadAdvancedSettings();
                LoadProxySettings();
                LoadExportScheduleCreds();
                LoadExportScheduleSettings();

                // The job is started only when something is pending and no live job exists (none
                // yet, or the last one Aborted). Otherwise, whether because nothing is pending or
                // because a job is already running, the configuration is saved now.
                if (ShouldContinueRetryLoop() && (_syncMonitorSharedConfigJob == null || _syncMonitorSharedConfigJob.Context.State == JobState.Aborted))
                {
                    log.Debug($"LoadPublicConfig - handle sync failed");
                    StartSyncMonitorSharedConfig();
                }
                else
                {
                    log.Debug($"LoadPublicConfig - save to private configuration");
                    _privateConfiguration.SavePrivateConfiguration();
                }
            }
            catch (Exception ex)
            {
                log.Error($"Failed to load monitor shared settings from public configuration, ex = {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Used after each live change. It always saves first, so whatever was applied is persisted
        /// even when some credentials are still missing. It then starts a retry job if any flag is
        /// pending and no live job exists.
        /// </summary>
        private void SavePrivateConfigurationOrRunSyncJob()
        {
            _privateConfiguration.SavePrivateConfiguration();
            if (ShouldContinueRetryLoop())
            {
                if (_syncMonitorSharedConfigJob == null || _syncMonitorSharedConfigJob.Context.State == JobState.Aborted)
                {
                    StartSyncMonitorSharedConfig();
                }
            }
        }
        /// <summary>
        /// Fetches the monitor client model for the given id from the engine's
        /// MonitorClientsComponent; GetMonitorProxySettings uses it to find that monitor's
        /// ClusterSite.
        /// </summary>
        private MonitorClientModel GetLocalNodeConfig(string clienId)
        {
            return _engine.MonitorClientsComponent.GetMonitorClient(clienId);
        }
        /// <summary>
        /// A null or empty ResourceId counts as in scope for every node; any other id is checked
        /// against this node's identity and the fixed organization id passed below.
        /// </summary>
        private bool IsInScope(string resourceId)
        {
            if (string.IsNullOrEmpty(resourceId))
            {
                return true;
            }
            return IsInScope(resourceId, "1827B8ED-1333-4798-AEC2-054F05EB1A98");
        }

        /// <summary>
        /// Case-insensitive match against the node's ClientId, its ClusterSite, or
        /// wellKnownOrganizationId. Example: with ClientId "m1" and ClusterSite "s1", the ids "M1",
        /// "s1" and the well-known id return true, while "m2" returns false. Without
        /// LocalNodeConfig, only the well-known id matches.
        /// </summary>
        private bool IsInScope(string resourceId, string wellKnownOrganizationId)
        {
            MonitorClientModel localNodeConfig = _configurationManager.LocalNodeConfig;
            if (localNodeConfig == null)
            {
                if (string.Compare(resourceId, wellKnownOrganizationId, true) == 0)
                {
                    return true;
                }

                return false;
            }

            if (!string.IsNullOrEmpty(localNodeConfig.ClientId) && string.Compare(resourceId, localNodeConfig.ClientId, true) == 0
                ||
                    !string.IsNullOrEmpty(localNodeConfig.ClusterSite) && string.Compare(resourceId, localNodeConfig.ClusterSite, true) == 0)
            {
                return true;
            }
            return string.Compare(resourceId, wellKnownOrganizationId, true) == 0;
        }

        /// <summary>
        /// Only Proxy, PrimaryDomain, ADConnection and SMTP have text; any other status,
        /// ExportSchedule included, yields an empty string. additionalErrorInfo is used only by the
        /// SMTP message, where it names the server.
        /// </summary>
        private string GetErrorMsg(eErrorStatus status, string additionalErrorInfo = null)
        {
            string errorMsg = string.Empty;
            switch (status)
            {
                case eErrorStatus.Proxy:
                    errorMsg = "Could not connect to the public configuration due to a missing password used to connect to the proxy server. Please verify that other Monitors containing the password are available or re-enter the password in the Monitors settings screen.";
                    break;
                case eErrorStatus.PrimaryDomain:
                    errorMsg = "Could not connect to the public configuration due to a missing password used to connect to the primary domain. Please verify that other Monitors containing the password are available or re-enter the password in the Monitors settings screen.";
                    break;
                case eErrorStatus.ADConnection:
                    errorMsg = "Could not connect to the public configuration due to a missing password used to connect to the domain. Please verify that other Monitors containing the password are available or re-enter the password in the Monitors settings screen.";
                    break;
                case eErrorStatus.SMTP:
                    errorMsg = $"The password used to connect to {additionalErrorInfo} (SMTP server) was not yet synced to this Monitor. Please verify that other Monitors containing the password are available or re-enter the password in the Monitors settings screen.";
                    break;
            }
            return errorMsg;
        }


        /// <summary>
        /// Makes an AD connection the primary one in dsCache. It returns false when the MSP lookup
        /// finds no match, when the credential is missing (also setting
        /// _pendingPrimaryAdCredentials), or when setting it throws. It returns true otherwise,
        /// including when the site check below declines to set it.
        /// </summary>
        private bool HandleAddOrEditPrimaryADConnection(SharedConfigModels.ADConnectionModel ad)
        {
            bool isMspMode = false;
            try
            {
                // MSP mode needs both the service metadata flag and a private-cloud session; a
                // null session counts as not private cloud, and any exception while reading
                // metadata leaves MSP mode off.
                isMspMode = ServiceMonitorInfo.Provider.GetMetadata().IsMspMode && (ZalriVioSession.Current?.IsPrivateCloud ?? false);
            }
            catch (Exception)
            {
                log.Debug("Meta couldn't be retrieved. isMspMode stays false.");
            }
            // In MSP mode the passed model is replaced by the in-scope AD connection whose
            // DomainFQDN equals the computer's domain, case-insensitively. One with the monitor's
            // own SiteId is preferred, then one with no SiteId. Example: for domain corp.local,
            // entries (corp.local, site A) and (corp.local, no site), a monitor in site A gets the
            // first and a monitor in site B gets the second.
            if (isMspMode)
            {
                var primaryDomainName = Domain.GetComputerDomain().Name;
                List<SharedConfigModels.ADConnectionModel> ads = GetMonitorADConnection().ToList();
                string monitorSiteId = SiteMap.GetMonitorSiteId();
                ad = ads.FirstOrDefault(x => x.DomainFQDN.Equals(primaryDomainName, StringComparison.CurrentCultureIgnoreCase) && monitorSiteId == x.SiteId)
                    ??
                    ads.FirstOrDefault(x => x.DomainFQDN.Equals(primaryDomainName, StringComparison.CurrentCultureIgnoreCase) && string.IsNullOrEmpty(x.SiteId));
                if (ad == null)
                {
                    log.Debug($@"function=HandleAddOrEditPrimaryADConnection. In MSP mode, primary domain identity must be ad connection of computer domain: {primaryDomainName}. Such an ad connection config element wasn't found. Hence, no Ad connection was set as primary");
                    return false;
                }
            }

            // Without a keychain item for the mapped credential key, nothing is changed in the
            // cache, and the pending flag keeps the retry job from aborting itself.
            DS.ADConnection adSync = ad.Map(true);
            if (KeyChainFactory.PrimaryChain.GetItem(adSync.CredentialKey) == null)
            {
                log.Debug($"HandleAddOrEditPrimaryADConnection - The credentials related to primary AD connection with FQDN : {adSync.FQDN} were not synced yet");
                _pendingPrimaryAdCredentials = true;
                return false;
            }

            // A different existing primary is removed first, so the cache does not keep the old
            // primary domain alongside the new one. The FQDN comparison here is case-sensitive.
            var primaryADConnection = dsCache.Domains.GetPrimaryADConnection();
            if (primaryADConnection != null)
            {
                if (!primaryADConnection.FQDN.Equals(adSync.FQDN))
                {
                    log.Debug($"Current primary domain was changed, need to remove the previous AD connection");
                    dsCache.Domains.RemoveADConnection(primaryADConnection.FQDN);
                }
            }

            try
            {
                // The primary is set only when its site is in scope for this monitor and not tied
                // to a deleted site; otherwise an error is logged, nothing is marked pending, and
                // the method still returns true.
                if (SiteMap.IsInScope(adSync.SiteId, _engine.IsMonitor) && adSync.IsAssociatedWithDeletedSite == false)
                {
                    dsCache.Domains.SetPrimaryADConnection(adSync);

                    logToCloudTraceLog.Debug($"For QA: Set primary AD connection. FriendlyName={adSync.FriendlyName} FQDN={adSync.FQDN} SiteId={adSync.SiteId} IsAssociatedWithDeletedSite={adSync.IsAssociatedWithDeletedSite}");
                }
                else
                {
                    log.Error($"FailedToSyncOnPrimaryAD - No match was found to set primary ad connection on FQDN: {adSync.FQDN} with site id {adSync.SiteId}");
                }
            }
            catch (Exception ex)
            {
                // A failure while setting the primary is treated like missing credentials: the
                // pending flag is set so the caller's save step starts the retry job.
                log.Debug($"HandleAddOrEditPrimaryADConnection - Failed to set primary ad connections on FQDN: {adSync.FQDN}, ex = {ex.Message}");
                _pendingPrimaryAdCredentials = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies a batch of shared AD connections to dsCache. Each entry is handled on its own,
        /// so one failure or missing credential parks only that entry and the loop continues. A
        /// null sequence is logged and ignored.
        /// </summary>
        public void LoadADConnections(IEnumerable<SharedConfigModels.ADConnectionModel> adConnections)
        {
            if (adConnections == null)
            {
                log.Debug("No AD connections were found to load");
                return;
            }

            log.Debug("Load ad connections");
            foreach (var ad in adConnections)
            {

                // The same mapped object is both applied and, on failure, parked;
                // HandleADConnectionSyncFailed later applies exactly this instance.
                DS.ADConnection adSync = ad.Map(false);

                try
                {
                    // A missing keychain item parks the entry only outside a retry pass. During a
                    // pass (_shouldSyncFromConfiguration true), it is applied without credentials.
                    if (KeyChainFactory.PrimaryChain.GetItem(adSync.CredentialKey) == null && !_shouldSyncFromConfiguration)
                    {
                        log.Debug($"The credentials related to AD connection with FQDN : {adSync.FQDN} were not synced yet.");
                        AddToFailedAdConnectionSettings(ad, adSync);
                        continue;
                    }

                    // A domain that fails validation only records an ADConnection sync error; the
                    // connection is still applied below.
                    if (!dsDomain.ValidateDomain(adSync))
                    {
                        _errorProvider.ErrorBuffer.AddSyncError(adSync.CredentialKey, eErrorStatus.ADConnection, ErrorLevel.Error, EVENT_SOURCE, GetErrorMsg(eErrorStatus.ADConnection));
                    }

                    // Connections for sites out of scope, or tied to a deleted site, are skipped
                    // silently: neither applied nor parked.
                    if (SiteMap.IsInScope(adSync.SiteId, _engine.IsMonitor))
                    {
                        if (adSync.IsAssociatedWithDeletedSite == false)
                        {
                            dsCache.Domains.ApplyADConnection(adSync);

                            logToCloudTraceLog.Debug($"For QA: Added AD connection. FriendlyName={adSync.FriendlyName} FQDN={adSync.FQDN} SiteId={adSync.SiteId} IsAssociatedWithDeletedSite={adSync.IsAssociatedWithDeletedSite}");

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from validation or from applying the connection parks the
                    // entry for retry instead of aborting the whole load.
                    log.Error($"LoadADConnection - Failed to apply ad connection on FQDN: {adSync.FQDN}, ex = {ex.Message}");
                    AddToFailedAdConnectionSettings(ad, adSync);
                    continue;
                }
            }
        }

        /// <summary>
        /// Returns the component's primary AD connection as stored, with no scope or domain check;
        /// GetPrimaryADConnectionInMsp adds those checks.
        /// </summary>
        public SharedConfigModels.ADConnectionModel GetPrimaryADConnection()
        {
            return _adConnectionsComponent.PrimaryAdConnection;
        }

        /// <summary>
        /// Resolves the primary AD connection that MSP mode requires: one whose DomainFQDN is the
        /// computer's domain. The passed candidate wins if it matches and its site is in scope. The
        /// component's primary wins if it matches. Otherwise the same site-first, then site-less
        /// search as HandleAddOrEditPrimaryADConnection runs, and null is returned when nothing
        /// matches.
        /// </summary>
        public SharedConfigModels.ADConnectionModel GetPrimaryADConnectionInMsp(SharedConfigModels.ADConnectionModel primaryDomainConfig = null)
        {
            var primaryDomainName = Domain.GetComputerDomain().Name;
            if (primaryDomainConfig != null)
            {
                if (primaryDomainConfig.DomainFQDN.Equals(primaryDomainName, StringComparison.CurrentCultureIgnoreCase) &&
                    SiteMap.IsInScope(primaryDomainConfig.SiteId, _engine.IsMonitor))
                {
                    return primaryDomainConfig;
                }
            }

            var ad = GetPrimaryADConnection();
            // The null-conditional comparison yields null when there is no primary or no
            // DomainFQDN; != true treats that the same as a mismatch and falls through to the
            // search.
            if (ad?.DomainFQDN?.Equals(primaryDomainName, StringComparison.CurrentCultureIgnoreCase) != true)
            {
                var ads = GetMonitorADConnection();
                string monitorSiteId = SiteMap.GetMonitorSiteId();
                ad = ads.FirstOrDefault(x => x.DomainFQDN.Equals(primaryDomainName, StringComparison.CurrentCultureIgnoreCase) && monitorSiteId == x.SiteId)
                    ??
                    ads.FirstOrDefault(x => x.DomainFQDN.Equals(primaryDomainName, StringComparison.CurrentCultureIgnoreCase) && string.IsNullOrEmpty(x.SiteId));
                if (ad == null)
                {
                    log.Debug($@"function=GetPrimaryADConnectionInMsp In MSP mode, primary domain identity must be ad connection of computer domain: {primaryDomainName}. Such an ad connection config element wasn't found. ");
                }
            }

            return ad;

        }

        /// <summary>
        /// Where returns a deferred sequence, so each enumeration re-reads the component's current
        /// objects and re-runs IsInScope against the current LocalNodeConfig.
        /// </summary>
        public IEnumerable<SharedConfigModels.ADConnectionModel> GetMonitorADConnection()
        {
            return _adConnectionsComponent.Objects.Where(IsInScope);
        }

        /// <summary>
        /// Retry handler for parked AD connections. It works in two phases under the dictionary
        /// lock: first it collects entries whose keychain item now has a password, then it applies
        /// and removes them. Removal happens after enumeration because changing a list or
        /// dictionary inside its own foreach throws.
        /// </summary>
        private void HandleADConnectionSyncFailed()
        {
            try
            {
                List<Tuple<string, DS.ADConnection>> completedSyncAds = new List<Tuple<string, DS.ADConnection>>();
                lock (_failedADConnectionSync)
                {
                    foreach (var key in _failedADConnectionSync)
                    {
                        var keyChainId = key.Key;
                        var value = key.Value;
                        foreach (var vl in value)
                        {
                            var ad = vl;
                            KeyChainItem creds = KeyChainFactory.PrimaryChain.GetItem(ad.CredentialKey);
                            // No keychain item skips the entry. An item with a password marks it
                            // complete and clears its ADConnection sync error. An item without a
                            // password matches neither case, so the entry stays parked.
                            switch (creds)
                            {
                                case null:
                                    continue;
                                case KeyChainItem _ when creds.HasPassword:
                                    completedSyncAds.Add(System.Tuple.Create<string, DS.ADConnection>(keyChainId, ad));
                                    _errorProvider.ErrorBuffer.RemoveSyncError(creds.Key, eErrorStatus.ADConnection);
                                    break;
                            }
                        }
                    }
                    // Completed entries are grouped by their ResourceId key so each parked list is
                    // looked up once. Example: ids R1 with two ready connections and R2 with one
                    // give two groups, and R1's list is trimmed by two.
                    if (completedSyncAds.Count > 0)
                    {
                        foreach (var ad in completedSyncAds.GroupBy(x => x.Item1, x => x.Item2))
                        {
                            var value = _failedADConnectionSync[ad.Key];
                            foreach (var adConnection in ad)
                            {
                                // A ready connection whose site is out of scope or deleted is
                                // neither applied nor removed, so it stays parked and keeps
                                // _pendingAdsCredentials set.
                                if (adConnection != null && SiteMap.IsInScope(adConnection.SiteId, _engine.IsMonitor) && adConnection.IsAssociatedWithDeletedSite == false)
                                {
                                    value.Remove(adConnection);

                                    dsCache.Domains.ApplyADConnection(adConnection);

                                    logToCloudTraceLog.Debug($"For QA: AD connection was applied. FriendlyName={adConnection.FriendlyName} FQDN={adConnection.FQDN} SiteId={adConnection.SiteId} IsAssociatedWithDeletedSite={adConnection.IsAssociatedWithDeletedSite}");
                                }
                            }

                            // Emptied lists are dropped, so the dictionary's Count reflects only
                            // ResourceIds that still have waiting connections.
                            if (value.Count == 0)
                            {
                                _failedADConnectionSync.Remove(ad.Key);
                            }
                        }

                        // Set whenever some credential became ready, even if the scope check kept
                        // every such connection out of the cache, so the loop saves anyway.
                        _canSyncFailedAds = true;
                    }

                    // The AD flag clears only when no ResourceId has a waiting connection left.
                    if (_failedADConnectionSync.Count == 0) _pendingAdsCredentials = false;
                }
            }
            catch (Exception ex)
            {
                log.Debug($"Failed to HandleADConnectionSyncFailed, ex.message = {ex.Message}");
            }
        }

        /// <summary>
        /// Added and updated AD connections take the same path; only the new object matters.
        /// </summary>
        private void OnADConnectionObjectAdded(object sender, ObjectAddedEventArgs<SharedConfigModels.ADConnectionModel> e)
        {
            SyncAdConnectionsOnConfigurationUpdate(e.Object);
        }

        private void OnADConnectionObjectUpdated(object sender, ObjectUpdatedEventArgs<SharedConfigModels.ADConnectionModel> e)
        {
            SyncAdConnectionsOnConfigurationUpdate(e.NewObject);
        }

        /// <summary>
        /// Applies one added or updated AD connection to dsCache, removes it instead when its site
        /// is out of scope or deleted, then saves or starts the retry job and raises
        /// ActiveDirectoryConnectionsChanged. Entries outside this node's scope are ignored and
        /// raise nothing.
        /// </summary>
        private void SyncAdConnectionsOnConfigurationUpdate(SharedConfigModels.ADConnectionModel adConnectionsConfig)
        {
            if (!isMonitor)
                return;

            log.Debug($"Sync AD connections configuration updates");
            if (IsInScope(adConnectionsConfig.ResourceId))
            {
                var allAds = dsCache.Domains.GetADConnections();
                DS.ADConnection adSync = adConnectionsConfig.Map(false);
                // The site check here passes true as its second argument rather than
                // _engine.IsMonitor. Every cached connection with the exact FQDN is removed, and
                // the matches are copied into a list first, so removals run over a fixed snapshot.
                if ((adSync != null && !SiteMap.IsInScope(adSync.SiteId, true)) || (adSync?.IsAssociatedWithDeletedSite ?? false))
                {
                    foreach (var ad in allAds.Where(x => x.FQDN == adSync.FQDN).ToList())
                    {
                        dsCache.Domains.RemoveADConnection(ad.FQDN);

                        logToCloudTraceLog.Debug($"For QA: Ad Connection was removed from the cache. FriendlyName={ad.FriendlyName} FQDN={ad.FQDN} SiteId={ad.SiteId} IsAssociatedWithDeletedSite={ad.IsAssociatedWithDeletedSite}");
                    }
                }
                else
                {
                    // Primary and ordinary connections take separate paths. Their bool results are
                    // not used here; failures show up as pending flags, which the following save
                    // step turns into a retry job.
                    if (adConnectionsConfig.IsPrimary)
                    {
                        HandleAddOrEditPrimaryADConnection(adConnectionsConfig);
                    }
                    else
                    {
                        HandleAddOrEditADConnection(adConnectionsConfig, adSync);
                    }
                }
                SavePrivateConfigurationOrRunSyncJob();
                _activeDirectoryConnectionsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removes a deleted AD connection from dsCache, saves and raises
        /// ActiveDirectoryConnectionsChanged, but only for in-scope entries that are not the
        /// current primary.
        /// </summary>
        private void OnADConnectionsObjectRemoved(object sender, ObjectRemovedEventArgs<SharedConfigModels.ADConnectionModel> e)
        {
            if (!isMonitor)
                return;

            log.Debug($"Sync AD connections configuration updates");
            if (IsInScope(e.Object.ResourceId))
            {
                DS.ADConnection adSync = e.Object.Map(false);
                // The current primary domain is never removed here; a removal matching it,
                // case-insensitively, changes nothing and raises no event. With no primary, the
                // compared FQDN is null and removal goes ahead.
                if (string.Compare(GetPrimaryADConnection()?.DomainFQDN, adSync.FQDN, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    dsCache.Domains.RemoveADConnection(adSync.FQDN);

                    logToCloudTraceLog.Debug($"For QA: Ad Connection was removed from the cache. FriendlyName={adSync.FriendlyName} FQDN={adSync.FQDN} iteId={adSync.SiteId} IsAssociatedWithDeletedSite={adSync.IsAssociatedWithDeletedSite}");

                    SavePrivateConfigurationOrRunSyncJob();
                    _activeDirectoryConnectionsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Applies one non-primary AD connection, as in LoadADConnections but always parking on a
        /// missing keychain item, regardless of _shouldSyncFromConfiguration. It returns false
        /// whenever the entry was parked, true otherwise, including when the scope check skipped
        /// it.
        /// </summary>
        private bool HandleAddOrEditADConnection(SharedConfigModels.ADConnectionModel ad, DS.ADConnection adSync)
        {
            try
            {
                if (KeyChainFactory.PrimaryChain.GetItem(adSync.CredentialKey) == null)
                {
                    log.Debug($"HandleAddOrEditADConnection - The credentials related to AD connection with FQDN : {adSync.FQDN} were not synced yet");
                    AddToFailedAdConnectionSettings(ad, adSync);
                    return false;
                }

                if (dsDomain.ValidateDomain(adSync) == false)
                {
                    _errorProvider.ErrorBuffer.AddSyncError(adSync.CredentialKey, eErrorStatus.ADConnection, ErrorLevel.Error, EVENT_SOURCE, GetErrorMsg(eErrorStatus.ADConnection));
                }

                if (SiteMap.IsInScope(adSync.SiteId, _engine.IsMonitor))
                {
                    if (adSync.IsAssociatedWithDeletedSite == false)
                    {
                        dsCache.Domains.ApplyADConnection(adSync);

                        logToCloudTraceLog.Debug($"For QA: Apply AdConnection. FriendlyName={adSync.FriendlyName} FQDN={adSync.FQDN} SiteId={adSync.SiteId} IsAssociatedWithDeletedSite={adSync.IsAssociatedWithDeletedSite}");

                    }
                }
            }
            catch (Exception ex)
            {
                log.Error($"HandleAddOrEditADConnection - failed to apply ad connection on FQDN: {adSync.FQDN}, ex = {ex.Message}");
                AddToFailedAdConnectionSettings(ad, adSync);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Appends without checking for an equal entry, so repeated failures for the same
        /// ResourceId can park several copies; each copy is applied and removed separately by the
        /// retry handler.
        /// </summary>
        private void AddToFailedAdConnectionSettings(SharedConfigModels.ADConnectionModel ad, DS.ADConnection adSync)
        {
            lock (_failedADConnectionSync)
            {
                if (!_failedADConnectionSync.ContainsKey(ad.ResourceId))
                {
                    _failedADConnectionSync[ad.ResourceId] = new List<DS.ADConnection>();
                }
                _failedADConnectionSync[ad.ResourceId].Add(adSync);
                _pendingAdsCredentials = true;
            }
        }
        /// <summary>
        /// Loads every in-scope SMTP model from the component.
        /// </summary>
        public void LoadSMTPSettings()
        {
            LoadSMTPSettings(GetMonitorSMTPSettings());
        }

        /// <summary>
        /// Applies each SMTP model through HandleAddOrEditSMTPSettings and fires
        /// SMTPSettingsChanged once if any entry was added. Example: three servers, one lacking its
        /// credential, give two additions, one parked entry, and a single change notification.
        /// </summary>
        public void LoadSMTPSettings(IEnumerable<SharedConfigModels.SMTPSettingsModel> SMTPSettingsByResources)
        {
            bool isUpdate = false;
            if (SMTPSettingsByResources == null)
            {
                log.Debug("No SMTP settings were found to load");
                return;
            }

            log.Debug("Load SMTP settings");
            foreach (var smtpEl in SMTPSettingsByResources)
            {
                if (HandleAddOrEditSMTPSettings(smtpEl))
                {
                    isUpdate = true;
                }
            }
            if (isUpdate)
            {
                _configurationManager.FireSMTPSettingsChanged();
            }
        }

        /// <summary>
        /// Deferred filter over the component's objects, re-evaluated on each enumeration.
        /// </summary>
        public IEnumerable<SharedConfigModels.SMTPSettingsModel> GetMonitorSMTPSettings()
        {
            return _smtpSettingsComponent.Objects.Where(IsInScope);
        }

        /// <summary>
        /// Retry handler for parked SMTP settings, in the same two phases as the AD handler. A
        /// ready entry gets its password from the keychain item, clears its SMTP sync error, and is
        /// added to the private SMTP collection. An item without a password leaves the entry
        /// parked.
        /// </summary>
        private void HandleSMTPSettingsSyncFailed()
        {
            try
            {
                List<Tuple<string, LocalSMTPServerSettings>> completedSyncSmtps = new List<Tuple<string, LocalSMTPServerSettings>>();
                lock (_failedSMTPSettingsSync)
                {
                    foreach (var key in _failedSMTPSettingsSync)
                    {
                        var keyChainId = key.Key;
                        var value = key.Value;
                        foreach (var vl in value)
                        {
                            var smtpLocal = vl;
                            KeyChainItem creds = KeyChainFactory.PrimaryChain.GetItem(smtpLocal.CredentialKey);
                            switch (creds)
                            {
                                case null:
                                    continue;
                                case KeyChainItem _ when creds.HasPassword:
                                    // The password is copied into the parked
                                    // LocalSMTPServerSettings object before it is added, so the
                                    // stored settings carry the credential that has now arrived.
                                    smtpLocal.Password = PasswordString.Create(creds.Creds.GetSecurePassword());
                                    completedSyncSmtps.Add(System.Tuple.Create<string, LocalSMTPServerSettings>(keyChainId, smtpLocal));
                                    _errorProvider.ErrorBuffer.RemoveSyncError(creds.Key, eErrorStatus.SMTP);
                                    break;
                            }
                        }
                    }
                    if (completedSyncSmtps.Count > 0)
                    {
                        foreach (var smtpLocalSettings in completedSyncSmtps.GroupBy(x => x.Item1, x => x.Item2))
                        {
                            var value = _failedSMTPSettingsSync[smtpLocalSettings.Key];
                            foreach (var smtpLocal in smtpLocalSettings)
                            {
                                value.Remove(smtpLocal);
                                // Every ready entry is added, with no scope re-check, unlike the
                                // AD handler.
                                _privateConfiguration.PrivateConfig.CommonPrivateConfig.SMTPServerSettingsCollection.AddLocalSMTPServerSettings(smtpLocal);
                            }

                            if (value.Count == 0)
                            {
                                _failedSMTPSettingsSync.Remove(smtpLocalSettings.Key);
                            }
                        }

                        _canSyncFailedAds = true;
                    }
                    if (_failedSMTPSettingsSync.Count == 0) _pendingSmtpCredentials = false;

                    // Because _canSyncFailedAds may already be true from the proxy or AD handler
                    // earlier in the same pass, this can fire even when no SMTP entry was applied.
                    if (_canSyncFailedAds)
                    {
                        _configurationManager.FireSMTPSettingsChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Debug($"Failed to HandleSMTPSettingsSyncFailed, ex.message = {ex.Message}");
            }
        }

        private void OnSMTPSettingsObjectUpdated(object sender, ObjectUpdatedEventArgs<SharedConfigModels.SMTPSettingsModel> e)
        {
            SyncSmtpSettingsOnConfigurationUpdate(e.NewObject);
        }

        private void OnSMTPSettingsObjectAdded(object sender, ObjectAddedEventArgs<SharedConfigModels.SMTPSettingsModel> e)
        {
            SyncSmtpSettingsOnConfigurationUpdate(e.Object);
        }

        /// <summary>
        /// Applies one added or updated SMTP model and always fires the configuration manager's
        /// SMTP change, whether it was added or parked. It then saves or starts the retry job, and
        /// raises SMTPSettingsChanged.
        /// </summary>
        private void SyncSmtpSettingsOnConfigurationUpdate(SharedConfigModels.SMTPSettingsModel smtpSettingsConfig)
        {
            if (!isMonitor)
                return;

            log.Debug($"Sync SMTP settings configuration updates");
            if (IsInScope(smtpSettingsConfig.ResourceId))
            {
                var updated = HandleAddOrEditSMTPSettings(smtpSettingsConfig);
                _configurationManager.FireSMTPSettingsChanged();
                SavePrivateConfigurationOrRunSyncJob();
                _sMTPSettingsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removal is keyed by ServerName in the private SMTP collection. The change notification,
        /// save and event all happen whether or not an entry with that name existed.
        /// </summary>
        private void OnSMTPSettingsObjectRemoved(object sender, ObjectRemovedEventArgs<SharedConfigModels.SMTPSettingsModel> e)
        {
            if (!isMonitor)
                return;

            log.Debug($"Sync SMTP settings configuration updates");
            var smtpSettings = e.Object;
            if (IsInScope(smtpSettings.ResourceId))
            {
                var isRemoved = _privateConfiguration.PrivateConfig.CommonPrivateConfig.SMTPServerSettingsCollection.SMTPServerSettingsCollection.Remove(smtpSettings.ServerName);
                log.Debug($"Remove smtp settings with server name = {smtpSettings.ServerName} and resourceId = {smtpSettings.ResourceId} from cache");
                _configurationManager.FireSMTPSettingsChanged();

                SavePrivateConfigurationOrRunSyncJob();
                _sMTPSettingsChanged?.Invoke(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Maps one shared SMTP model and adds it to the private collection. It returns false only
        /// when a non-anonymous server has no keychain item at all; that entry is parked and not
        /// added.
        /// </summary>
        private bool HandleAddOrEditSMTPSettings(SharedConfigModels.SMTPSettingsModel smtpSettingsConfigElement)
        {
            LocalSMTPServerSettings smtpLocal = smtpSettingsConfigElement.MapToLocalSMTPServerSettings();
            // Anonymous senders need no credential, so they are added directly.
            if (!smtpLocal.SendAnonymous)
            {
                KeyChainItem smtpCreds = KeyChainFactory.PrimaryChain.GetItem(smtpLocal.CredentialKey);
                if (smtpCreds == null)
                {
                    log.Debug($"HandleAddOrEditSMTPSettings - The credentials related to SMTP settings with server name = {smtpLocal.ServerName} were not synced yet");
                    AddToFailedSmtpSettings(smtpSettingsConfigElement, smtpLocal);
                    return false;
                }
                var lastUpdateMonitorCredentials = _sharedCredentialsComponent.GetLastUpdateMonitorCredentials();
                bool hasPassword = smtpCreds.HasPassword;

                // A credential without a password, or one whose TimeStamp predates
                // GetLastUpdateMonitorCredentials, parks the entry and records an SMTP sync error,
                // yet processing continues. A present password is still copied and the entry is
                // added below, so it is applied now and applied again by a retry pass once the
                // credential has a password.
                if (!hasPassword || smtpCreds.TimeStamp < lastUpdateMonitorCredentials)
                {
                    AddToFailedSmtpSettings(smtpSettingsConfigElement, smtpLocal);
                    _errorProvider.ErrorBuffer.AddSyncError(smtpCreds.Key, eErrorStatus.SMTP, ErrorLevel.Error, EVENT_SOURCE, GetErrorMsg(eErrorStatus.SMTP, smtpLocal.ServerName));
                }

                if (hasPassword)
                {
                    smtpLocal.Password = PasswordString.Create(smtpCreds.Creds.GetSecurePassword());
                }
            }

            // The collection's AddLocalSMTPServerSettings receives every entry that got this far,
            // with or without a password.
            _privateConfiguration.PrivateConfig.CommonPrivateConfig.SMTPServerSettingsCollection.AddLocalSMTPServerSettings(smtpLocal);
            log.Debug($"HandleAddOrEditSMTPSettings - Added SMTP settings with server name = {smtpLocal.ServerName} to cache");

            return true;
        }

        /// <summary>
        /// Same parking rule as for AD connections: keyed by ResourceId, duplicates appended, and
        /// the SMTP pending flag set.
        /// </summary>
        private void AddToFailedSmtpSettings(SharedConfigModels.SMTPSettingsModel smtpSettingsConfigElement, LocalSMTPServerSettings smtpLocal)
        {
            lock (_failedSMTPSettingsSync)
            {
                if (!_failedSMTPSettingsSync.ContainsKey(smtpSettingsConfigElement.ResourceId))
                {
                    _failedSMTPSettingsSync[smtpSettingsConfigElement.ResourceId] = new List<LocalSMTPServerSettings>();
                }
                _failedSMTPSettingsSync[smtpSettingsConfigElement.ResourceId].Add(smtpLocal);
                _pendingSmtpCredentials = true;
            }
        }

        /// <summary>
        /// Loads proxy settings from the component's current objects.
        /// </summary>
        public void LoadProxySettings()
        {
            LoadProxySettings(_proxySettingsComponent.Objects);
        }

        /// <summary>
        /// Resolves the one proxy entry that applies to this monitor and pushes it to
        /// WebServicesController. It needs _monitorId, so before the PublicConfigurationLoaded
        /// handler has run, it only logs and returns.
        /// </summary>
        public void LoadProxySettings(IReadOnlyCollection<ProxySettingsModel> proxySettingsConfig)
        {
            if (proxySettingsConfig == null)
            {
                log.Debug("No proxy settings were found to load");
                return;
            }

            if (_monitorId == null)
            {
                log.Debug("Can't Load proxy settings, monitorId is empty.");
                return;
            }

            log.Debug("Load proxy settings");

            // The effective entry is resolved from the component's current objects through the
            // monitor, site, organization and default fallback.
            ProxySettingsModel proxyElement = GetProxySettingsConfigElement(_monitorId);

            // When an authenticated manual proxy has no keychain item, SetProxySettings sets
            // _pendingProxyCredentials and applies nothing.
            bool proxyUpdate = SetProxySettings(proxyElement);

            log.Debug($"Proxy settings were set and added to cache");
        }

        /// <summary>
        /// Builds a case-insensitive ResourceId-to-model dictionary, with a null ResourceId keyed
        /// as empty and the first model winning among duplicates. It then resolves the entry for
        /// monitorId within the current organization.
        /// </summary>
        public ProxySettingsModel GetProxySettingsConfigElement(string monitorId)
        {
            var conf = _proxySettingsComponent.Objects;
            Dictionary<string, ProxySettingsModel> grouped = conf.GroupBy(x => x.ResourceId ?? string.Empty)
                .ToDictionary(x => x.Key, x => x.First(), StringComparer.OrdinalIgnoreCase);

            return GetMonitorProxySettings(OrgId, monitorId, true, grouped);

        }

        /// <summary>
        /// Resolution order: an entry keyed by monitorId; then, if recursive, an entry keyed by
        /// that monitor's ClusterSite; then one keyed by orgId; then the default. Example: monitor
        /// m1 without its own entry, in site s1 with an entry, gets s1's entry. With no s1 entry,
        /// the one-level call for s1 falls through to the org entry or the default.
        /// </summary>
        public ProxySettingsModel GetMonitorProxySettings(string orgId, string monitorId, bool recursive,
            Dictionary<string, ProxySettingsModel> proxySettingsByResource)
        {
            ProxySettingsModel proxySettingsModel = null;

            if (proxySettingsByResource.TryGetValue(monitorId ?? string.Empty, out proxySettingsModel))
            {
                return proxySettingsModel;
            }

            // recursive is passed as false on the inner call, so the site lookup is not repeated
            // for the cluster site id itself.
            if (recursive)
            {
                var monitorClientModel = GetLocalNodeConfig(monitorId);

                if (monitorClientModel?.ClusterSite != null)
                {
                    return GetMonitorProxySettings(orgId, monitorClientModel.ClusterSite, false, proxySettingsByResource);
                }
            }

            if (proxySettingsByResource.TryGetValue(orgId, out proxySettingsModel))
            {
                return proxySettingsModel;
            }

            // When neither key matches, a model built from ProxySettings.Default is returned, so
            // callers always get an entry.
            if (proxySettingsModel == null)
            {
                proxySettingsModel = ProxySettings.Default.ToProxySettingsModel();
            }

            return proxySettingsModel;
        }

        /// <summary>
        /// Same resolution as GetMonitorProxySettings, returned as runtime ProxySettings with the
        /// password filled in when available; no state is changed.
        /// </summary>
        public ProxySettings GetProxySettingsFromConfig(string orgId, string monitorId, Dictionary<string, ProxySettingsModel> proxySettingsByResource)
        {
            ProxySettingsModel proxyElement = GetMonitorProxySettings(orgId, monitorId, true, proxySettingsByResource);

            return GetProxySettingsFromConfigElement(proxyElement);

        }

        /// <summary>
        /// Exact lookup by ResourceId, with no monitor, site or organization fallback; returns null
        /// when no entry has that id. IsResourceIdInScope uses it to see whether a site has its own
        /// proxy entry.
        /// </summary>
        private ProxySettingsModel GetResourceIdProxySettingsConfigElement(string resourceId)
        {
            ProxySettingsModel rErt = null;

            ((IEnumerable<ProxySettingsModel>)_proxySettingsComponent.Objects)
                .GroupBy((ProxySettingsModel elem) => elem.ResourceId ?? string.Empty)
                .ToDictionary((IGrouping<string, ProxySettingsModel> cc) => cc.Key, (IGrouping<string, ProxySettingsModel> ccc) => ccc.First(), StringComparer.OrdinalIgnoreCase)
                .TryGetValue(resourceId ?? string.Empty, out rErt);

            return rErt;
        }


        /// <summary>
        /// Retry handler for the proxy credential. It re-resolves this monitor's effective entry
        /// and, once its keychain item exists with a password, clears the pending flag and proxy
        /// sync error, then applies the settings with the password to WebServicesController and to
        /// the private configuration.
        /// </summary>
        private void HandleProxySettingsSyncFailed()
        {
            try
            {
                ProxySettingsModel proxyElement = GetProxySettingsConfigElement(_monitorId);
                if (proxyElement == null) return;

                log.Debug("HandleProxySettingsSyncFailed");
                KeyChainItem proxyCreds = KeyChainFactory.PrimaryChain.GetItem(proxyElement.CredentialsKey);

                // An item without a password, or no item, leaves _pendingProxyCredentials set, so
                // the job keeps retrying.
                if (proxyCreds != null && proxyCreds.HasPassword)
                {
                    log.Debug($"HandleProxySettingsSyncFailed - The credentials related to proxy settings with server name = {proxyElement.ProxyAddress} were synced");
                    _pendingProxyCredentials = false;
                    _errorProvider.ErrorBuffer.RemoveSyncError(proxyCreds.Key, eErrorStatus.Proxy);
                    ProxySettings proxySettings = proxyElement.Map();
                    proxySettings.SetPassword(proxyCreds.getClearTextPassword());
                    WebServicesController.Controller.SetProxySettings(proxySettings);
                    LogProxySetting(proxySettings);
                    _privateConfiguration.PrivateConfig.CommonPrivateConfig.ProxySettings = proxySettings;
                    log.Debug($"HandleProxySettingsSyncFailed - set proxy settings and add to cache");

                    _canSyncFailedAds = true;
                    _pendingProxyCredentials = false;
                }
            }
            catch (Exception ex)
            {
                log.Debug($"Failed to perform HandleProxySettingsSyncFailed, ex.message = {ex.Message}");
            }
        }

        private void OnProxySettingsObjectUpdated(object sender, ObjectUpdatedEventArgs<ProxySettingsModel> e)
        {
            SyncProxySettingsOnConfigurationUpdate(e.NewObject);
        }

        private void OnProxySettingsObjectAdded(object sender, ObjectAddedEventArgs<ProxySettingsModel> e)
        {
            SyncProxySettingsOnConfigurationUpdate(e.Object);
        }

        /// <summary>
        /// Applies an added or updated proxy entry when it is the one that governs this node, then
        /// saves or starts the retry job and raises ProxySettingsChanged.
        /// </summary>
        private void SyncProxySettingsOnConfigurationUpdate(ProxySettingsModel proxySettingsConfig)
        {
            if (!isMonitor)
                return;

            log.Debug($"SyncProxySettingsOnConfigurationUpdate - Sync proxy settings configuration updates");
            if (IsResourceIdInScope(proxySettingsConfig.ResourceId))
            {
                var updated = SetProxySettings(proxySettingsConfig);
                HandleAddOrEditProxySettings(proxySettingsConfig);
                SavePrivateConfigurationOrRunSyncJob();
                _proxySettingsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removing the governing proxy entry reverts both the live controller and the private
        /// configuration to ProxySettings.Default, without looking for another entry that could
        /// apply instead.
        /// </summary>
        private void OnProxySettingsObjectRemoved(object sender, ObjectRemovedEventArgs<ProxySettingsModel> e)
        {
            if (!isMonitor)
                return;

            log.Debug($"SyncProxySettingsOnConfigurationUpdate - Sync proxy settings configuration updates");
            var proxyElement = e.Object;
            if (IsResourceIdInScope(proxyElement.ResourceId))
            {
                WebServicesController.Controller.SetProxySettings(ProxySettings.Default);
                _privateConfiguration.PrivateConfig.CommonPrivateConfig.ProxySettings = ProxySettings.Default;
                log.Debug($"SyncProxySettingsOnConfigurationUpdate - Remove proxy settings related to resource id = {proxyElement.ResourceId}");

                SavePrivateConfigurationOrRunSyncJob();
                _proxySettingsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Decides whether a proxy entry governs this node. With a cluster site, the site's own
        /// entry always does, and the organization's entry does only when the site has none.
        /// Example: site s1 with no s1 entry accepts the org entry, but once an s1 entry exists,
        /// org updates are ignored. Without a site, only the organization entry counts, and the
        /// node's ClientId is never considered.
        /// </summary>
        private bool IsResourceIdInScope(string resourceId)
        {
            MonitorClientModel localNodeConfig = _configurationManager.LocalNodeConfig;
            if (localNodeConfig != null && !string.IsNullOrEmpty(localNodeConfig.ClusterSite))
            {
                if (localNodeConfig.ClusterSite.Equals(resourceId, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                if (OrgId.Equals(resourceId, StringComparison.OrdinalIgnoreCase))
                {
                    return GetResourceIdProxySettingsConfigElement(localNodeConfig.ClusterSite) == null;
                }
            }

            return OrgId.Equals(resourceId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Handles a proxy entry whose key now belongs to a different resource, then applies it
        /// through SetProxySettings, whose result it returns.
        /// </summary>
        private bool HandleAddOrEditProxySettings(ProxySettingsModel proxySettingsConfigElement)
        {
            string proxyKeyToCompare = null;
            // ToDictionary throws if two current objects share the same GetKey() value; nothing
            // here catches it, so the exception leaves the change handler.
            var proxyKeys = _proxySettingsComponent.Objects.ToDictionary(x => x.GetKey(), x => x.ResourceId);
            if (proxyKeys.TryGetValue(proxySettingsConfigElement.Key, out proxyKeyToCompare))
            {
                // When the key was last stored under another ResourceId, the private
                // configuration's proxy is reset to default before the new entry is applied.
                if (!proxyKeyToCompare.Equals(proxySettingsConfigElement.ResourceId))
                {
                    log.Debug($"HandleAddOrEditProxySettingsResource - Current proxy settings were changed, update to the new resourceId = {proxySettingsConfigElement.ResourceId} and remove the previous one");
                    proxyKeys[proxySettingsConfigElement.Key] = proxySettingsConfigElement.ResourceId;
                    _privateConfiguration.PrivateConfig.CommonPrivateConfig.ProxySettings = ProxySettings.Default;
                }
            }

            return SetProxySettings(proxySettingsConfigElement);


        }

        /// <summary>
        /// Maps the model and pushes it to WebServicesController. Only a manual proxy that requires
        /// authentication needs a keychain item. When that item is missing, the pending flag is
        /// set, nothing is pushed, and false is returned. An item that exists but has no password
        /// is still used here.
        /// </summary>
        private bool SetProxySettings(ProxySettingsModel proxySettingsConfigElement)
        {
            ProxySettings proxySettings = proxySettingsConfigElement.Map();

            if (proxySettingsConfigElement.ProxyType == global::ZalriVio.Common.Enums.ProxyType.Manual)
            {
                if (proxySettingsConfigElement.RequiresAuthentication)
                {
                    KeyChainItem proxyCreds = KeyChainFactory.PrimaryChain.GetItem(proxySettings.CredentialsKey);
                    if (proxyCreds == null)
                    {
                        log.Debug($"HandleAddOrEditProxySettings - The credentials related to proxy settings with address = {proxySettings.sProxyAddress} were not synced yet");
                        _pendingProxyCredentials = true;
                        return false;
                    }

                    proxySettings.SetPassword(proxyCreds.getClearTextPassword());
                }
            }

            WebServicesController.Controller.SetProxySettings(proxySettings);
            LogProxySetting(proxySettings);
            return true;
        }


        /// <summary>
        /// Effective proxy settings for any monitor id, with the password filled in when the
        /// credential exists.
        /// </summary>
        public ProxySettings GetMonitorProxySettings(string monitorId)
        {
            ProxySettingsModel proxyElement = GetProxySettingsConfigElement(monitorId);

            if (proxyElement == null)
            {
                return ProxySettings.Default;
            }

            return GetProxySettingsFromConfigElement(proxyElement);
        }

        /// <summary>
        /// Side-effect-free version of SetProxySettings: maps the model and adds the keychain
        /// password for an authenticated manual proxy when available. A missing credential returns
        /// settings without a password instead of failing.
        /// </summary>
        public ProxySettings GetProxySettingsFromConfigElement(ProxySettingsModel proxySettingsConfigElement)
        {
            ProxySettings proxySettings = proxySettingsConfigElement.Map();

            if (proxySettingsConfigElement.ProxyType == global::ZalriVio.Common.Enums.ProxyType.Manual)
            {
                if (proxySettingsConfigElement.RequiresAuthentication)
                {
                    KeyChainItem proxyCreds = KeyChainFactory.PrimaryChain.GetItem(proxySettings.CredentialsKey);
                    if (proxyCreds != null)
                    {
                        proxySettings.SetPassword(proxyCreds.getClearTextPassword());
                    }
                }
            }

            return proxySettings;
        }

        /// <summary>
        /// Writes the applied proxy to the engine log, with the user name for manual proxies and
        /// never the password. It also stores the settings in the private configuration, so every
        /// caller that applies a proxy updates that copy as well.
        /// </summary>
        private void LogProxySetting(ProxySettings proxySettings)
        {
            var sb = new StringBuilder();

            StringBuilder sb2 =
            sb.AppendLine($"Set proxy settings for monitor id = {_monitorId}");
            sb.AppendLine($"Proxy type = {proxySettings.eProxyType.ToString()}");
            if (proxySettings.eProxyType == global::ZalriVio.Common.Enums.ProxyType.Manual)
            {
                var stringBuilder = sb.AppendLine($"User = {proxySettings.sUserName}");
            }
            // Passes event id 1105 and true as the last argument to ForceLog, as given.
            _engine.ForceLog(sb.ToString(), EventLogEntryType.Information, 1105, true);

            _privateConfiguration.PrivateConfig.CommonPrivateConfig.ProxySettings = proxySettings;
        }

        /// <summary>
        /// Loads advanced settings from the component, or the defaults when it holds none.
        /// </summary>
        public void LoadAdvancedSettings()
        {
            log.Debug($"Load advanced settings");
            LoadAdvancedSettings(GetMonitorAdvancedSettings());
        }

        /// <summary>
        /// The model is mapped and applied even when it is the default, so agent connection options
        /// are always set by LoadPublicConfig.
        /// </summary>
        public void LoadAdvancedSettings(SharedConfigModels.AdvancedSettingsModel advancedSettingsConfigElement)
        {
            AgentAdvancedSettings agentAdvancedSettings = advancedSettingsConfigElement.Map();
            SetAdvancedSettings(agentAdvancedSettings);
        }

        /// <summary>
        /// Falls back to AdvancedSettingsModelHelper.Default when the component has no object, so
        /// callers never receive null.
        /// </summary>
        public SharedConfigModels.AdvancedSettingsModel GetMonitorAdvancedSettings()
        {
            SharedConfigModels.AdvancedSettingsModel advancedSettingsConfigElement = _advancedSettingsComponent.Object;
            if (advancedSettingsConfigElement != null)
            {
                return advancedSettingsConfigElement;
            }

            return AdvancedSettingsModelHelper.Default;
        }

        /// <summary>
        /// Updates pass through the generic IsInScope, so an empty ResourceId is accepted. There is
        /// no credential step, so this path never sets a pending flag.
        /// </summary>
        private void OnAdvancedSettingsObjectUpdated(object sender, ObjectUpdatedEventArgs<SharedConfigModels.AdvancedSettingsModel> e)
        {
            if (!isMonitor)
                return;

            log.Debug($"Sync advanced settings configuration updates");

            if (!IsInScope(e.NewObject.ResourceId)) return;

            SetAdvancedSettings(e.NewObject.Map());
            SavePrivateConfigurationOrRunSyncJob();
            _advancedSettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Copies the advanced settings field by field into AgentConnectionOptions and applies them
        /// to the agent manager before storing the same settings in the private configuration. If
        /// applying them throws, the stored copy is not updated.
        /// </summary>
        private void SetAdvancedSettings(AgentAdvancedSettings ags)
        {
            var options = new AgentConnectionOptions()
            {
                ActiveMode = ags.IsActiveMode,
                Concurrency = ags.UpdatesConcurrency,
                Interval = ags.UpdatesIntervalInSec,
                ProcessDisabled = ags.ProcessDisabled,
                SuggestPOD = ags.SuggestPOD,
                SuggestPODLimit = ags.SuggestPODLimit,
                LinuxInterval = ags.UpdatesLinuxIntervalInSec,
                ConnectionsWarning = ags.ConnectionsWarning,
                ConnectionsLimit = ags.ConnectionsLimit,
                IsMspMode = ags.IsMspMode,
                IsMsaMode = ags.IsMsaMode,
                IsMonitorMgmtAllowed = ags.IsMonitorMgmtAllowed
            };

            _agentManager.ApplyConnectionOptionsChanges(options);
            _privateConfiguration.PrivateConfig.CommonPrivateConfig.AgentAdvancedSettings = ags;

            log.Debug($"HandleAddOrEditAdvancedSettings - apply advanced settings and add to cache.");
        }

        /// <summary>
        /// Loads every in-scope export schedule entry.
        /// </summary>
        public void LoadExportScheduleSettings()
        {
            var exportScheduleConfig = GetMonitorExportScheduleSettings(_monitorId);
            LoadExportScheduleSettings(exportScheduleConfig);
        }

        /// <summary>
        /// While the export schedule credentials are pending, every entry is parked instead of
        /// added, which also sets _pendingReportCredentials. Otherwise each entry is added to the
        /// private list directly. A null sequence is logged and ignored.
        /// </summary>
        public void LoadExportScheduleSettings(IEnumerable<SharedConfigModels.ExportScheduleModel> exportScheduleConfig)
        {
            if (exportScheduleConfig == null)
            {
                log.Debug("No export schedule settings were found to load");
                return;
            }

            if (_pendingExportScheduleCredentials)
            {
                foreach (var t in exportScheduleConfig)
                {
                    SharedConfigModels.ExportScheduleModel exportScheduleConfigElement = t;
                    ExportAutomaticConfig exportAutomaticConfig = exportScheduleConfigElement.MapToExportAutomaticConfig();
                    AddToFailedExportScheduleSettings(exportScheduleConfigElement.ResourceId, exportAutomaticConfig);
                }
            }
            else
            {
                log.Debug($"Load export schedule settings");
                foreach (SharedConfigModels.ExportScheduleModel exportScheduleConfigElement in exportScheduleConfig)
                {
                    _privateConfiguration.PrivateConfig.CommonPrivateConfig.ExportAutomaticConfigList.AddSettings(exportScheduleConfigElement.MapToExportAutomaticConfig());
                    log.Debug($"Added export schedule settings to cache.");
                }
            }
        }

        /// <summary>
        /// Filters the component's objects with the generic IsInScope.
        /// </summary>
        public IEnumerable<SharedConfigModels.ExportScheduleModel> GetMonitorExportScheduleSettings(string monitorId)
        {
            return _exportScheduleConfigComponent.Objects.Where(IsInScope);
        }

        /// <summary>
        /// Retry handler for parked export schedules. While credentials are still pending it only
        /// re-asserts _pendingReportCredentials. Otherwise it adds every parked list to the private
        /// configuration, clears the dictionary and the flag.
        /// </summary>
        private void HandleExportScheduleSettingsSyncFailed()
        {
            try
            {
                // Keeping the report flag set here holds the job open until
                // HandleExportScheduleCredsSyncFailed clears the credentials flag.
                if (_pendingExportScheduleCredentials)
                {
                    _pendingReportCredentials = true;
                    return;
                }

                foreach (var value in _failedExportScheduleSettingsSync.Values)
                {
                    _privateConfiguration.PrivateConfig.CommonPrivateConfig.ExportAutomaticConfigList.AddSettingsRange(value);
                }

                // Only a non-empty dictionary counts as applied work for the loop's save step.
                if (_failedExportScheduleSettingsSync.Count > 0) _canSyncFailedAds = true;
                _failedExportScheduleSettingsSync.Clear();

                _pendingReportCredentials = false;
            }
            catch (Exception ex)
            {
                log.Debug($"Failed to HandleExportScheduleSettingsSyncFailed, ex.message = {ex.Message}");
            }
        }

        private void OnExportScheduleConfigObjectUpdated(object sender, ObjectUpdatedEventArgs<SharedConfigModels.ExportScheduleModel> e)
        {
            SyncExportSchedulesOnConfigurationUpdate(e.NewObject);
        }

        private void OnExportScheduleConfigObjectAdded(object sender, ObjectAddedEventArgs<SharedConfigModels.ExportScheduleModel> e)
        {
            SyncExportSchedulesOnConfigurationUpdate(e.Object);
        }

        /// <summary>
        /// Applies one added or updated export schedule, parked or not, then saves or starts the
        /// retry job and raises ExportScheduleConfigChanged.
        /// </summary>
        private void SyncExportSchedulesOnConfigurationUpdate(SharedConfigModels.ExportScheduleModel exportScheduleConfig)
        {
            if (!isMonitor)
                return;

            log.Debug($"Sync export schedule settings configuration updates");
            if (IsInScope(exportScheduleConfig.ResourceId))
            {
                var updated = HandleAddOrEditExportScheduleSettings(exportScheduleConfig);
                SavePrivateConfigurationOrRunSyncJob();
                _exportScheduleConfigChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removes the schedule from the private list by the key of its mapped form, then saves or
        /// starts the retry job and raises ExportScheduleConfigChanged.
        /// </summary>
        private void OnExportScheduleConfigObjectRemoved(object sender, ObjectRemovedEventArgs<SharedConfigModels.ExportScheduleModel> e)
        {
            if (!isMonitor)
                return;

            log.Debug($"Sync export schedule settings configuration updates");
            var exportScheduleConfig = e.Object;
            if (IsInScope(exportScheduleConfig.ResourceId))
            {
                ExportAutomaticConfig exportAutomaticConfig = exportScheduleConfig.MapToExportAutomaticConfig();
                _privateConfiguration.PrivateConfig.CommonPrivateConfig.ExportAutomaticConfigList.RemoveSettings(exportAutomaticConfig.Key);

                SavePrivateConfigurationOrRunSyncJob();
                _exportScheduleConfigChanged?.Invoke(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Adds one export schedule to the private list. It parks the entry and returns false while
        /// the export credentials are pending or when adding throws.
        /// </summary>
        private bool HandleAddOrEditExportScheduleSettings(SharedConfigModels.ExportScheduleModel exportScheduleConfigElement)
        {
            ExportAutomaticConfig exportAutomaticConfig = exportScheduleConfigElement.MapToExportAutomaticConfig();
            try
            {
                if (_pendingExportScheduleCredentials)
                {
                    log.Debug($"HandleAddOrEditExportScheduleSettings - The credentials related to export schedule settings.");

                    AddToFailedExportScheduleSettings(exportScheduleConfigElement.ResourceId, exportAutomaticConfig);
                    return false;
                }

                _privateConfiguration.PrivateConfig.CommonPrivateConfig.ExportAutomaticConfigList.AddSettings(exportAutomaticConfig);
                log.Debug($"Added export schedule settings to cache");
            }
            catch (Exception ex)
            {
                log.Error($"HandleAddOrEditExportScheduleSettings - failed to apply export schedule settings, ex = {ex.Message}.");
                AddToFailedExportScheduleSettings(exportScheduleConfigElement.ResourceId, exportAutomaticConfig);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Parks an export schedule under its ResourceId and sets _pendingReportCredentials. A null
        /// ResourceId would throw, since it is used as a dictionary key.
        /// </summary>
        public void AddToFailedExportScheduleSettings(string resourceId, ExportAutomaticConfig exportAutomaticConfig)
        {
            lock (_failedADConnectionSync)
            {
                if (!_failedExportScheduleSettingsSync.ContainsKey(resourceId))
                {
                    _failedExportScheduleSettingsSync[resourceId] = new List<ExportAutomaticConfig>();
                }
                _failedExportScheduleSettingsSync[resourceId].Add(exportAutomaticConfig);
                _pendingReportCredentials = true;
            }
        }

        /// <summary>
        /// Loads the export schedule credentials entry if it is in scope.
        /// </summary>
        public void LoadExportScheduleCreds()
        {
            SharedConfigModels.ExportScheduleCredentialsModel exportScheduleConfigElement = GetMonitorExportScheduleCreds(_monitorId);
            LoadExportScheduleCreds(exportScheduleConfigElement);
        }
        /// <summary>
        /// Applies the export schedule credentials entry. A missing keychain item outside a retry
        /// pass, or any exception, sets _pendingExportScheduleCredentials and returns. A null entry
        /// is only logged.
        /// </summary>
        public void LoadExportScheduleCreds(SharedConfigModels.ExportScheduleCredentialsModel exportScheduleCredsConfigElement)
        {
            if (exportScheduleCredsConfigElement == null)
            {
                log.Debug("No export schedule settings were found to load");
                return;
            }

            log.Debug($"Load export schedule settings");

            string keyChainId = exportScheduleCredsConfigElement.KeyChainId;
            try
            {
                // During a retry pass the missing item does not stop SetExportScheduleCreds, which
                // reads only the model's own fields.
                if (KeyChainFactory.PrimaryChain.GetItem(keyChainId) == null && !_shouldSyncFromConfiguration)
                {
                    log.Debug($"The credentials related to export schedule settings were not synced yet.");
                    _pendingExportScheduleCredentials = true;
                    return;
                }

                SetExportScheduleCreds(exportScheduleCredsConfigElement);
            }
            catch (Exception ex)
            {
                log.Error($"LoadExportScheduleCreds - Failed to add export schedule creds to cache, ex = {ex.Message}");
                _pendingExportScheduleCredentials = true;
            }
        }

        /// <summary>
        /// When the component holds no object, the null ResourceId counts as in scope, so the null
        /// object itself is returned; LoadExportScheduleCreds and the retry handler both treat that
        /// as nothing to do.
        /// </summary>
        public SharedConfigModels.ExportScheduleCredentialsModel GetMonitorExportScheduleCreds(string monitorId)
        {
            var exportScheduleCredsConfigElement = _exportScheduleCredentialsComponent.Object;
            if (IsInScope(exportScheduleCredsConfigElement?.ResourceId))
            {
                return exportScheduleCredsConfigElement;

            }

            return null;
        }

        /// <summary>
        /// Retry handler for export schedule credentials. Once the keychain item exists with a
        /// password, it clears the ExportSchedule sync error, writes the report settings, and
        /// clears the pending flag. That also lets HandleExportScheduleSettingsSyncFailed flush
        /// parked schedules later in the same pass.
        /// </summary>
        private void HandleExportScheduleCredsSyncFailed()
        {
            try
            {
                var exportScheduleConfigElement = GetMonitorExportScheduleCreds(_monitorId);
                if (exportScheduleConfigElement == null) return;

                log.Debug($"HandleExportScheduleCredsSyncFailed");
                string keyChainId = exportScheduleConfigElement.KeyChainId;
                var creds = KeyChainFactory.PrimaryChain.GetItem(keyChainId);
                if (creds != null && creds.HasPassword)
                {
                    log.Debug($"HandleExportScheduleCredsSyncFailed - The credentials related to export schedule settings were synced");
                    _errorProvider.ErrorBuffer.RemoveSyncError(creds.Key, eErrorStatus.ExportSchedule);

                    SetExportScheduleCreds(exportScheduleConfigElement);

                    _canSyncFailedAds = true;
                    _pendingExportScheduleCredentials = false;
                }
            }
            catch (Exception ex)
            {
                log.Debug($"Failed to HandleExportScheduleCredsSyncFailed, ex.message = {ex.Message}");
            }
        }

        /// <summary>
        /// Applies updated export schedule credentials, then saves or starts the retry job and
        /// raises ExportScheduleCredentialsConfigChanged. A null new object is ignored.
        /// </summary>
        private void OnExportScheduleCredentialsConfigObjectUpdated(object sender, ObjectUpdatedEventArgs<SharedConfigModels.ExportScheduleCredentialsModel> e)
        {
            if (!isMonitor)
                return;

            log.Debug($"Sync export schedule settings configuration updates");
            var exportScheduleCredsConfigElement = e.NewObject;
            if (exportScheduleCredsConfigElement is null)
            {
                return;
            }
            if (IsInScope(exportScheduleCredsConfigElement.ResourceId))
            {
                var updated = HandleAddOrEditExportScheduleCreds(exportScheduleCredsConfigElement);
                SavePrivateConfigurationOrRunSyncJob();
                _exportScheduleCredentialsConfigChanged?.Invoke(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Applies the credentials entry when its keychain item exists; otherwise, or on an
        /// exception, it sets the pending flag and returns false. Success leaves the pending flag
        /// as it was, and the retry handler is what clears it.
        /// </summary>
        private bool HandleAddOrEditExportScheduleCreds(SharedConfigModels.ExportScheduleCredentialsModel exportScheduleCredsConfigElement)
        {
            try
            {
                if (KeyChainFactory.PrimaryChain.GetItem(exportScheduleCredsConfigElement.KeyChainId) == null)
                {
                    log.Debug($"HandleAddOrEditExportScheduleCreds - Failed to sync the credentials related to export schedule settings");
                    _pendingExportScheduleCredentials = true;
                    return false;
                }
                SetExportScheduleCreds(exportScheduleCredsConfigElement);
            }
            catch (Exception ex)
            {
                log.Error($"HandleAddOrEditExportScheduleCreds - failed to apply export schedule settings, ex = {ex.Message}.");
                _pendingExportScheduleCredentials = true;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes the reports directory and keychain item id from the mapped model, and uses this
        /// node's FQDN as the report file name prefix. An empty FQDN yields an empty prefix.
        /// </summary>
        private void SetExportScheduleCreds(SharedConfigModels.ExportScheduleCredentialsModel exportScheduleCredsConfigElement)
        {
            ExportScheduleCreds exportScheduleCreds = exportScheduleCredsConfigElement.MapToExportScheduleCreds();
            _privateConfiguration.PrivateConfig.CommonPrivateConfig.ReportsDirectory = exportScheduleCreds.Path;
            _privateConfiguration.PrivateConfig.CommonPrivateConfig.ReportKeyChainItem = exportScheduleCreds.KeyChainId;
            _privateConfiguration.PrivateConfig.CommonPrivateConfig.ReportFileNamePrefix = _fqdn;
        }
        public void OnSessionInitialized(ZalriVioSession session)
        {
        }

        public void OnSessionCreated(ZalriVioSession session)
        {
        }

        /// <summary>
        /// Stops the retry job when the session ends; a null job, meaning none was ever started, is
        /// skipped.
        /// </summary>
        public void OnSessionEnded(ZalriVioSession session)
        {
            _syncMonitorSharedConfigJob?.Abort(10000);
        }

        public void UpdateAvailableServers(ZalriVioSession session)
        {
        }

        #region Helper functions

        /// <summary>
        /// Predicate for the startup wait in the PublicConfigurationLoaded handler.
        /// </summary>
        private bool IsLocalNodeConfigAvailable()
        {
            return _configurationManager.LocalNodeConfig != null;
        }

        /// <summary>
        /// Overloads that let the model types be passed straight to Where as method groups; each
        /// delegates to the ResourceId check.
        /// </summary>
        private bool IsInScope(SharedConfigModels.ADConnectionModel adConnectionsConfigElement)
        {
            return IsInScope(adConnectionsConfigElement.ResourceId);
        }

        private bool IsInScope(SharedConfigModels.SMTPSettingsModel smtpSettingsConfigElement)
        {
            return IsInScope(smtpSettingsConfigElement.ResourceId);
        }

        private bool IsInScope(SharedConfigModels.ExportScheduleModel exportScheduleConfigElement)
        {
            return IsInScope(exportScheduleConfigElement.ResourceId);
        }

        #endregion
    }
}
