/*
 * Connects a monitor service to the console engine and answers its status, credential and login
 * queries. Construction runs Init, which stores the engine and logon controller, takes the logon
 * controller's errors buffer, subscribes to configuration switches and creates the cancellation
 * source. The constructor then resolves the cluster data source, the connection metrics logger,
 * the role activator and the monitor clients component. Status requests return the cached status
 * row when one exists and otherwise start a background harvest. Credentials pushed by the service
 * are copied into the key chains, and AD domain identities are turned into domain connections.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.CredentialsSync;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.General;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.Login
{
    public partial class ServiceMonitorListener : IDisposable
    {
        private static readonly log4net.ILog connectionLogger = log4net.LogManager.GetLogger("mspLogger");
        /// <summary>
        /// S-1-5-20 is the well-known SID of the NetworkService account, so the path points into
        /// that account's registry hive.
        /// </summary>
        public static readonly string CONST_MonitorSvcInfo = @"S-1-5-20\SOFTWARE\CalnoRix\ZalriVio\MonitorSvc";
        private static readonly log4net.ILog errorLog = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.MonitorService.Listener");
        private static readonly log4net.ILog remediationLogger = log4net.LogManager.GetLogger("Monitor.AutoRemediation");
        private static readonly log4net.ILog sharedConfigLogger = log4net.LogManager.GetLogger("MonitorSharedConfigLogger");
        /// <summary>
        /// Relative path under HKEY_CURRENT_USER; MarkCertificateApproved creates the key when it
        /// does not exist.
        /// </summary>
        private static string approvedCertificateKeyPath = @"Software\CalnoRix\ZalriVio\ApprovedCertificate";

        private paConsoleEngine consoleEngine;
        private MonitorErrorsBuffer errorsBuffer;
        private IMonitorLogonController logonController;
        private IClusterDataSourceEngine clusterDataSource;
        private IConnectionsMetricsLogger connectionsMetricsLogger;
        private global::ZalriVio.ClusterMonitor.IRoleActivator roleActivator;
        private const Int32 HarvestDelayMs = 5000;
        private string siteId;
        /// <summary>
        /// Created in Init; StartHarvestTask checks it before starting and passes its token to both
        /// the harvest task and its continuation.
        /// </summary>
        private CancellationTokenSource cancellationSource;
        private readonly IMonitorClientsComponent monitorClients;
        private RemediateCredentialsReporter credentialsReporter;
        private Task harvestTask;
        /// <summary>
        /// GetMonitorStatusRow returns this object whenever it is non-null, and only starts a
        /// harvest while it is still null.
        /// </summary>
        private MonitorStatusRowResponse cachedStatusRow = null;
        private EventHandler<MonitorStatusEventArgs> monitorStatusChanged;
        private EventHandler<StartMonitorLoginEventArgs> monitorLoginStarted;
        private EventHandler<GetSharedCredentialsTimeEventArgs> sharedCredentialsAccessed;

        public ServiceMonitorListener(paConsoleEngine engine, IMonitorLogonController logonController)
        {
            // Runs first so consoleEngine, errorsBuffer and the configuration subscription are in
            // place before the providers below are resolved.
            Init(engine, logonController);
            // The 'as' cast leaves clusterDataSource null when the information source provider
            // does not implement IClusterDataSourceEngine.
            clusterDataSource = engine.GetProvider<CalnoRix.ZalriVio.Client.InformationSources.IInformationSourceEngine>() as IClusterDataSourceEngine;
            connectionsMetricsLogger = engine.GetProvider<IAgentConnectionProvider>().MetricsLogger;

            // The role activator is read again by BuildMonitorStatusRow to fill RolesMask.
            var roleManager = ServiceDirector.GetService<IClusterController>().FindComponent<global::ZalriVio.ClusterMonitor.IRoleManager>();
            roleActivator = roleManager.GetRoleActivator();
            monitorClients = engine.GetProvider<IMonitorClientsComponent>();
        }

        /// <summary>
        /// Each call subscribes OnConfigurationSwitched again and replaces the cancellation source
        /// with a new, uncancelled one.
        /// </summary>
        public void Init(paConsoleEngine engine, IMonitorLogonController logonController)
        {
            consoleEngine = engine;
            this.logonController = logonController;
            // The buffer is the logon controller's own instance, so errors added or removed here
            // are also seen through that controller.
            errorsBuffer = logonController.MonitorErrorsBuffer;
            credentialsReporter = new RemediateCredentialsReporter(ServiceDirector.GetService<CalnoRix.ZalriVio.Stats.IStatsController>());

            consoleEngine.ConfigurationManager.ConfigurationSwitched += OnConfigurationSwitched;
            cancellationSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Only reacts when the sender is a ConfigurationManager and the errors buffer exists;
        /// configuration types other than SLA and AD change nothing.
        /// </summary>
        void OnConfigurationSwitched(object sender, ConfigurationSwitchedEventArgs e)
        {
            try
            {
                ConfigurationManager confManager = sender as ConfigurationManager;

                if (confManager != null && errorsBuffer != null)
                {
                    if (confManager.ConfigurationServiceType == CalnoRix.Configuration.Services.ConfigurationServiceType.SLA)
                    {
                        // The flag value is read from the engine's configuration manager, not from
                        // the sender, so it is true here only when the engine's manager also
                        // reports SLA.
                        consoleEngine.SetMonitorWarningFlag(MonitorWarningFlags.Configuration, consoleEngine.ConfigurationManager.ConfigurationServiceType == CalnoRix.Configuration.Services.ConfigurationServiceType.SLA);
                        // The entry is logged at Warning level with code 1101 but an Error event
                        // log type, and its text comes from the event arguments.
                        ErrorInfo err = errorsBuffer.AddError(eErrorStatus.Configuration,
                        "Configuration",
                        e.Message,
                        ErrorLevel.Warning, 1101, EventLogEntryType.Error);
                    }
                    else if (confManager.ConfigurationServiceType == CalnoRix.Configuration.Services.ConfigurationServiceType.AD)
                    {
                        // With the engine's manager on AD the expression is false, which clears
                        // the configuration warning flag.
                        consoleEngine.SetMonitorWarningFlag(MonitorWarningFlags.Configuration, consoleEngine.ConfigurationManager.ConfigurationServiceType == CalnoRix.Configuration.Services.ConfigurationServiceType.SLA);
                        // Drops every Configuration entry, including the one added when SLA was
                        // active.
                        errorsBuffer.RemoveByType(eErrorStatus.Configuration);
                    }
                }
            }
            catch (Exception exc)
            {
                // The exception is logged and not rethrown, so a failure here does not propagate
                // back to the code raising the event.
                errorLog.ErrorFormat("Error occurred while try to add message to errs buffer about 'Configuration Switched'.{0}{1}",
                                Environment.NewLine, sxEventLog.GetExceptionDescription(exc, true));
            }
        }

        public void SetMonitorProxy(CalnoRix.Communication.ProxySettings proxySetting)
        {
            // A null setting leaves both the proxy errors and the current proxy untouched.
            if (proxySetting == null)
                return;
            // Proxy errors are cleared before the new settings are handed to the global web
            // services controller.
            errorsBuffer.RemoveByType(eErrorStatus.Proxy);

            ((CalnoRix.Core.Services.IWebServicesController)CalnoRix.Core.Services.WebServicesController.Controller).SetProxySettings(proxySetting);


        }

        // Marks the given value name as approved under the approved-certificate key of HKEY_CURRENT_USER.
        private static void MarkCertificateApproved(string suffix)
        {
            using (var ignoreCertificatesKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(approvedCertificateKeyPath))
            {
                // When the key can't be opened or created, nothing is written.
                if (ignoreCertificatesKey == null)
                    return;

                // The value is written as DWORD 1 under the name passed in.
                ignoreCertificatesKey.SetValue(suffix, 1, Microsoft.Win32.RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Fills a new response step by step; if any step throws, the exception is logged and the
        /// partly filled row is returned. For example, if GetLicenseInfo throws, LoginInfo is set
        /// but License and every later field keep their defaults.
        /// </summary>
        private MonitorStatusRowResponse BuildMonitorStatusRow()
        {
            var result = new MonitorStatusRowResponse();

            try
            {
                result.LoginInfo = GetMonitorInfo();
                // LoginInfo takes Utils.MonitorVersion, while the row's own MonitorVersion further
                // down takes Utils.Version.
                result.LoginInfo.MonitorVersion = CalnoRix.ZalriVio.Utils.MonitorVersion.ToString();
                result.License = GetLicenseInfo();
                result.Restrictions = GetLicenseRestrictions();
                // Repository counts are what is configured, and connected counts are what is
                // currently connected.
                var defRepositoryBySchema = connectionsMetricsLogger.RepositoryBySchema;
                var defConnectedBySchema = connectionsMetricsLogger.ConnectedBySchema;
                result.HypervisorConnectionCount = defRepositoryBySchema.Hypervisors;
                result.XDSiteConnectionCount = defRepositoryBySchema.XDSites;
                result.CloudConnectionCount = defRepositoryBySchema.Cloud;
                result.NetScalerConnectionCount = defRepositoryBySchema.NetScaler;  
                // Outbound computers are added to both totals: 40 repository computers plus 5
                // outbound gives ComputerCount 45, and a repository total of 60 plus 5 gives
                // RepositorySize 65.
                result.ComputerCount = defRepositoryBySchema.Computers + defConnectedBySchema.OutboundComputers;
                result.RepositorySize = defRepositoryBySchema.Total + defConnectedBySchema.OutboundComputers;

                result.ConnectedAgents = defConnectedBySchema.Computers;
                result.ConnectedOutboundAgents = defConnectedBySchema.OutboundComputers;
                result.ConnectedOutboundExtensions = defConnectedBySchema.OutboundExtensions;
                result.ConnectedHypervisors = defConnectedBySchema.Hypervisors;
                result.ConnectedXDSites = defConnectedBySchema.XDSites;
                result.ConnectedClouds = defConnectedBySchema.Cloud;
                result.ConnectedNetScalers = defConnectedBySchema.NetScaler;
                result.ConnectedResources = defConnectedBySchema.Total;

                result.MonitorErrorsInfo = errorsBuffer.GetMonitorErrorsInfo();
                // The engine's flags are narrowed to short to fit the response fields.
                result.ErrorFlags = (short)consoleEngine.ErrorFlags;
                result.WarningFlags = (short)consoleEngine.WarningFlags;
                result.MonitorStatus = RaiseMonitorStatus();
                result.ConnectedToConfigurations = consoleEngine.ConfigurationManager.ConnectionStatus == CalnoRix.Configuration.Communicaton.ConfigurationConnectionStatus.Connected;
                result.MonitorVersion = CalnoRix.ZalriVio.Utils.Version.ToString();
                result.UploaderSummary = consoleEngine.HRReportingFactory.UploaderSummary;
                result.RolesMask = roleActivator.GetActiveRoleMask();
                // A missing sync loop provider or a missing sync status gives version 0.
                result.MonitorSharedConfigVersion = consoleEngine.GetProvider<CalnoRix.ZalriVio.CoreAdapter.Interfaces.ICorePublicConfigurationSyncLoop>()?.SyncStatus?.Version ?? 0;
            }
            catch (Exception exc)
            {
                errorLog.Error("Task harvest monitor status row exception:{0}", exc);
            }
            return result;
        }

        /// <summary>
        /// Does nothing after cancellation; otherwise a new harvest starts only when none exists or
        /// the previous chain has finished.
        /// </summary>
        private void StartHarvestTask()
        {
            if (cancellationSource.IsCancellationRequested) return;
            //If the task is not started yet, or it is completed - create a new task for harvest monitor data
            if (harvestTask == null || harvestTask.IsCompleted)
            {
                // harvestTask holds the continuation, not the harvest itself, so IsCompleted
                // becomes true only after ScheduleNextHarvest has run or been cancelled.
                harvestTask = Task.Factory.StartNew(() =>
                {
                    HarvestMonitorStatusRow();

                }, cancellationSource.Token).ContinueWith((task) => ScheduleNextHarvest(task), cancellationSource.Token);
            }
        }

        /// <summary>
        /// Never waits for a harvest: without a cached row the caller gets a response with Busy set
        /// to true while a harvest is started.
        /// </summary>
        public MonitorStatusRowResponse GetMonitorStatusRow(MonitorStatusRowRequest request)
        {
            MonitorStatusRowResponse result = null;

            try
            {
                result = cachedStatusRow;

                if (result == null)
                {
                    StartHarvestTask();
                    result = new MonitorStatusRowResponse() { Busy = true };
                }
            }
            catch (Exception exc)
            {
                // Exceptions are wrapped, so callers see a single message with the cause as the
                // inner exception.
                throw new Exception("Error during get monitor status row data.", exc);
            }
            return result;
        }

        public void ResolveKeyChainItems(ResolveCredentialsRequest request)
        {
            // A null item list leaves credentials null, and the report below then carries a null
            // CredentialsList.
            var credentials = request.MonitorKeyChainItems?.ToList()?.Where(item => IsKeyChainItemInScope(item)).ToList();
            // The report is sent before the empty check, so it goes out even when no item is in
            // scope; each reported entry is marked FoundLegacyCredentials.
            credentialsReporter.ReportTakeCredentials(new TakeCredentialsReporterData
            {
                Origin = request.Origin,
                SiteId = siteId,
                CredentialsList = credentials?.Select(x => new CredentialsReportData { State = CalnoRix.ZalriVio.Client.Entities.CredentialsSync.eCredentialsMode.FoundLegacyCredentials }).ToList()
            });
            // Returning here also skips SavePrivateConfiguration, so nothing is saved when there
            // are no items.
            if (credentials == null || !credentials.Any()) return;

            foreach (var item in credentials)
            {
                KeyChainItem keyChainItem = null;
                keyChainItem = MonitorKeyChainItem.ConvertToKeyChainItem(item);

                // Items without a password are skipped and reach none of the chains.
                if (keyChainItem.HasPassword)
                {
                    // Shared items go to SharedChain and the others to MonitorSharedChain; in both
                    // cases the item is then also added to PrimaryChain.
                    if(item.IsShared)
                    {
                        sharedConfigLogger.Debug("Caching shared creds - " + item.FriendlyName + " " + item.GetKey());
                        KeyChainFactory.SharedChain.AddOrEditItem(keyChainItem);
                        connectionLogger.Debug($"For QA: were was added/edit to SharedChain FriendlyName={keyChainItem.FriendlyName} UserDomain={keyChainItem.UserDomain} SiteId={keyChainItem.SiteId} IsAssociatedWithDeletedSite={keyChainItem.IsAssociatedWithDeletedSite}");
                    }
                    else
                    {
                        sharedConfigLogger.Debug("Cacheing monitor creds - " + item.FriendlyName + " " + item.GetKey());
                        KeyChainFactory.MonitorSharedChain.AddOrEditItem(keyChainItem);
                        connectionLogger.Debug($"For QA: Creds were added/edit to MonitorSharedChain FriendlyName={keyChainItem.FriendlyName} UserDomain={keyChainItem.UserDomain} SiteId={keyChainItem.SiteId} IsAssociatedWithDeletedSite={keyChainItem.IsAssociatedWithDeletedSite} ");
                    }
                    KeyChainFactory.PrimaryChain.AddOrEditItem(keyChainItem);
                }
            }

            // The private configuration is saved once, after all items are processed.
            consoleEngine.ConfigurationManager.SavePrivateConfiguration();

        }

        /// <summary>
        /// Metadata is required; without it, and on any other failure, the method throws a wrapped
        /// exception.
        /// </summary>
        public GeneralLoginInfo GetMonitorInfo()
        {
            try
            {
                errorLog.Debug("GetMonitorInfo() START");
                var metadata = ServiceMonitorInfo.Provider.GetMetadata();

                if (metadata == null)
                    throw new Exception("Service Monitor information was not found.");

                var cloudMetadata = CloudMetadataProvider.Provider.GetCloudMetadata();
                // OrganizationId starts from the metadata and is replaced below by the engine's
                // current organization when that is not Guid.Empty.
                var result = new GeneralLoginInfo
                {
                    IsPrivateCloud = cloudMetadata.IsUsingPrivateCloud,
                    IsOnlineMode = metadata.IsOnline,
                    OrganizationId = metadata.OrgId
                };

                var currentSession = consoleEngine.CurrentSession;
                // Login time, account name and the offline file requirement are filled only when a
                // session exists; otherwise they keep their defaults.
                if (currentSession != null)
                {
                    result.OfflineFileRequired = logonController.IsOfflineFileRequired;
                    // LastLogin is the time formatted with the current culture, while
                    // LastLoginDateTime is the same time converted to UTC.
                    result.LastLogin = currentSession.SessionContext.LastLoginTime.ToString();
                    result.LastLoginDateTime = currentSession.SessionContext.LastLoginTime.ToUniversalTime();
                    var acc = currentSession.AccountContext.Account;
                    if (acc != null)
                        result.MonitorAccountName = acc.UserName;
                }
                else
                {
                    errorLog.Debug("ConsoleEngine.CurrentSession == NULL");
                }
                var orgId = consoleEngine.CurrentOrganizationId;
                if (orgId != Guid.Empty)
                {
                    result.OrganizationId = orgId;
                }

                errorLog.Debug($"ComputerName= {metadata.ComputerName} Port= {metadata.Port}  PrimaryDomainIdentity= {metadata.PrimaryDomainIdentity} CreatingMonitorUserId= {metadata.CreatingMonitorUserId}  InstallMark= {metadata.InstallMark}  IsOnline={metadata.IsOnline}");
                errorLog.Debug($" OrganizationID= {result.OrganizationId}  MonitorAccountName= {result.MonitorAccountName} IsOnlineMode= {result.IsOnlineMode} IsPrivateCloud= {result.IsPrivateCloud}");

                errorLog.Debug("GetMonitorInfo()  DONE");
                return result;
            }
            catch (Exception exc)
            {
                throw new Exception("Error during get monitor login information.", exc);
            }
        }

        /// <summary>
        /// Reuses the cached connection for the computer's domain when there is one and points it
        /// at the identity's key chain id; otherwise builds a new ADConnection.
        /// </summary>
        private void ApplyDomainConnection(MonitorDomainIdentity domainIdentity)
        {
            try
            {
                // This exception is caught below and rethrown wrapped.
                if (domainIdentity == null)
                    throw new Exception("Empty AD connection.");

                if (dsCache.Domains.IsDomainExists(domainIdentity.ComputerDomainFQDN))
                {
                    var existConnection = dsCache.Domains.GetAssosicatedConnection(domainIdentity.ComputerDomainFQDN, false);
                    if (existConnection != null)
                    {
                        existConnection.CredentialKey = domainIdentity.KeyChainId;
                        ApplyPrimaryAdConnection(domainIdentity, existConnection);
                        return;
                    }
                }

                var adconnection = new ADConnection(domainIdentity.ComputerDomainFQDN, domainIdentity.KeyChainId);
                ApplyPrimaryAdConnection(domainIdentity, adconnection);
            }
            catch (CalnoRix.ZalriVio.AuthenticationException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new Exception("Error during add domain connection.", exc);
            }
        }

        /// <summary>
        /// Catches every exception, authentication failures included, logs it and returns false;
        /// the null-conditional keeps logging working for a null identity.
        /// </summary>
        private bool TryApplyDomainConnection(MonitorDomainIdentity domainIdentity)
        {
            try
            {
                ApplyDomainConnection(domainIdentity);
                return true;
            }
            catch (Exception exc)
            {
                errorLog.Error("Failed to apply domain connection to " + domainIdentity?.ComputerDomainFQDN + ".", exc);
                return false;
            }
        }

        /// <summary>
        /// Like ApplyDomainConnection, but first stores the identity's user name, domain and
        /// password in a key chain item whose key is the identity's KeyChainId.
        /// </summary>
        private void ApplyDomainConnectionWithCredentials(MonitorDomainIdentity domainIdentity)
        {
            try
            {
                if (domainIdentity == null)
                    throw new Exception("Empty AD connection.");

                if (dsCache.Domains.IsDomainExists(domainIdentity.ComputerDomainFQDN))
                {
                    var existConnection = dsCache.Domains.GetAssosicatedConnection(domainIdentity.ComputerDomainFQDN, false);
                    if (existConnection != null)
                    {
                        // GetSecureString is called on Password without a null check; a failure
                        // there is caught below and wrapped.
                        var keyChainItem = CreateKeyChainItem(domainIdentity.KeyChainId, domainIdentity.UserName, domainIdentity.UserDomainFQDN, domainIdentity.FriendlyName, domainIdentity.Password.GetSecureString());
                        KeyChainFactory.PrimaryChain.AddOrEditItem(keyChainItem);
                        existConnection.CredentialKey = keyChainItem.Key;
                        ApplyPrimaryAdConnection(domainIdentity, existConnection);
                        return;
                    }
                }

                var newKeyChainItem = CreateKeyChainItem(domainIdentity.KeyChainId, domainIdentity.UserName, domainIdentity.UserDomainFQDN, domainIdentity.FriendlyName, domainIdentity.Password.GetSecureString());
                // The item's key equals domainIdentity.KeyChainId, so the new connection
                // references the credentials just stored.
                var adconnection = new ADConnection(domainIdentity.ComputerDomainFQDN, newKeyChainItem.Key);
                ApplyPrimaryAdConnection(domainIdentity, adconnection);
            }
            catch (CalnoRix.ZalriVio.AuthenticationException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new Exception("Error during add domain connection.", exc);
            }
        }

        /// <summary>
        /// Builds credentials from the given user, domain and password, wraps them in an item keyed
        /// by keyChainKey and adds that item to PrimaryChain before returning it.
        /// </summary>
        private static KeyChainItem CreateKeyChainItem(string keyChainKey, string userName, string amindomain, string friendlyName, System.Security.SecureString securedPassword)
        {
            var newCredentials = new CalnoRix.Credentials.sxCredentials { UserName = userName, UserDomain = amindomain };
            newCredentials.SetPassword(securedPassword);
            var keyChainItem = new KeyChainItem() { Key = keyChainKey, Creds = newCredentials, FriendlyName = friendlyName };
            KeyChainFactory.PrimaryChain.AddOrEditItem(keyChainItem);
            return keyChainItem;
        }
    }
}
