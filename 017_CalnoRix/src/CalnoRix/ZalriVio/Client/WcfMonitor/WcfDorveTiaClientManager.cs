/*
 * Represents one remote monitor service to the console. It holds the monitor's address, counts and
 * status, and forwards service calls over a single WCF proxy that is opened on demand and reopened
 * after the channel closes or faults. Assigning State drives the rest: it refreshes
 * ErrorDescription, raises StateChanged and derives the coarser MonitorClientState, while the
 * channel Closing and Faulted handlers feed status back in. For a stopped monitor the description
 * comes from the monitor machine's registry, then from a console-side license check, and the
 * result is cached until the status leaves Stopped. Proxies are opened over TLS with an
 * authentication behavior first and fall back once to an unsecured endpoint on a protocol error,
 * while status and data-node queries use separate service clients built from ClientConfig that
 * share the same token generator.
 */
namespace CalnoRix.ZalriVio.Client.WcfMonitor
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using global::ZalriVio.ClusterMonitor;
    using global::ZalriVio.ClusterMonitor.Shared.Interfaces;
    using global::ZalriVio.ConfigurationModels.Models.MonitorClients;
    using Newtonsoft.Json;
    using paClient.Core.Managers;
    using CalnoRix.ZalriVio.Client.AutoRemediation;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorStatus;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
    using CalnoRix.ZalriVio.Client.Extensions;
    using CalnoRix.ZalriVio.Client.Interfaces.Impl;
    using CalnoRix.ZalriVio.Client.LicenseManager;
    using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
    using CalnoRix.Services;

    /// <summary>
    /// Each opened proxy is given an InstanceContext wrapping this object, so the instance also
    /// receives callbacks on the duplex channel besides exposing the same operations it forwards.
    /// </summary>
    public class WcfDorveTiaClientManager : IBelmeZoService, IBelmeZoClient, AutoRemediation.IMonitorHealth
    {
        /// <summary>
        /// Built in both constructors from "FQDN:port" and ClientId, then shared by the
        /// authentication inspector of every secure proxy and by the MonitorStatusService and
        /// DataNodeService clients.
        /// </summary>
        private ITokenGeneratorClientSide _tokenClientSide;
        /// <summary>
        /// Stop reason found for the current Stopped period. It is volatile because the State
        /// setter may run on several threads, and it is reset to null whenever State moves away
        /// from Stopped.
        /// </summary>
        private volatile string _cachedStopReason;
        /// <summary>
        /// UtcNow ticks of the last stop-reason lookup attempt, where 0 means none. It is accessed
        /// through Interlocked because a 64-bit field is not read atomically on 32-bit platforms.
        /// </summary>
        private long _stopReasonCacheTime = 0;
        /// <summary>
        /// The one remote registry read allowed in flight; a new read is installed only by
        /// compare-and-swap against the value seen before it started.
        /// </summary>
        private volatile Task<string> _activeRegistryTask;
        private bool _isManagedByTheConsole;
        private DateTime _lastStateTimeStamp;
        private bool _DeleteProfile;
        private int _iConnectedInboundAgents;
        private int _iConnectedOutboundAgents;
        /// <summary>
        /// Read by SetClientStateFromMonitorStatus and copied into the StateChanged and
        /// MonitorClientStateChanged event arguments; within this class only its setter changes it.
        /// </summary>
        private int _ConnectedResources;
        /// <summary>
        /// Zero configured resources lets a Running monitor count as Ready;
        /// GetInboundDataSourcesState subtracts outbound agents from this total.
        /// </summary>
        private int _TotalResources;
        private int _connectedHypervisors;
        private int _ConnectedXDSites;
        private int _connectedClouds;
        private int _connectedNetScalers;
        private string clientId;
        private string sOrganizationName;
        private Guid oOrganizationId;
        private string sRoles;
        private MonitorClientModel oClientConfig;
        private string _versionString;
        private int _runningPort;
        private GeneralLoginInfo _loginInfo;
        /// <summary>
        /// Set by Abort and cleared by ResetAbort; within this class only the Aborted property
        /// reads it.
        /// </summary>
        private bool _Aborted;
        /// <summary>
        /// True only after UpdateConnectedProxy stored a proxy whose inner channel was Opened. It
        /// is cleared by the channel Closing and Faulted handlers, CloseOldProxy and
        /// MarkAsDisconnected, and GetConnectedClient checks it before reusing the proxy.
        /// </summary>
        private bool _IsConnected;
        private bool _IsRunning;
        private bool _portReplaced;
        private bool _mismatchVersion;
        private string _domainFQDN;
        /// <summary>
        /// The proxy that every forwarding method calls through; it is replaced in
        /// UpdateConnectedProxy, which moves the Faulted and Closing handlers to the new channel.
        /// </summary>
        private WcfDorveTiaClient _currentProxy;
        private string _sRemoteMachineFQDN;
        private string _sNetBios;
        private int _iPort;
        private MonitorCachedSettings _cachedSettings;
        /// <summary>
        /// A field initializer bypasses the State setter, so no events fire and ErrorDescription
        /// stays null until State is first assigned.
        /// </summary>
        private eMonitorStatus _MonitorStatus = eMonitorStatus.StatusCheckInProgress;
        private eMonitorClientState _MonitorClientState;
        private bool _ConnectedToPreferredServer;
        private string _ErrorDescription;
        /// <summary>
        /// Set after the channel closes or faults or after CloseOldProxy, and cleared when a new
        /// proxy is stored. While it is true, GetConnectedClient opens with a 10-second open
        /// timeout instead of the binding's own.
        /// </summary>
        private bool AfterInitClient;
        private bool _solvedisconnected;
        /// <summary>
        /// Only the configuration constructor sets it; within this class only
        /// IsIgnoreSolveSSLErrorsCOP reads it.
        /// </summary>
        private bool _ignoreSolveSSLErrorsCOP;
        protected DateTime lastUploadTime;
        private int _ConnectedDataSources;
        private int _TotalDataSources;
        private bool isCoordinator;
        private bool _hasUploadDriverRole;
        private bool _hasViewNodeRole;
        /// <summary>
        /// Lazily created service clients, rebuilt by MonitorStatusService and DataNodeService
        /// whenever they are missing or not IsReady.
        /// </summary>
        private IClient<IMonitorStatusService> _monitorStatusServiceClient;
        private IClient<global::ZalriVio.ClusterMonitor.IDataNodeService> _dataNodeServiceClient;
        private long _monitorSharedConfigVersion;
        /// <summary>
        /// Serialized into the debug log by BroadCastStatistics under the name ErrorBuffer.
        /// </summary>
        private MonirtorErrorsInfo _errorsInfo = new MonirtorErrorsInfo();

        /// <summary>
        /// Builds a manager from explicit values. ClientConfig stays null, so MonitorStatusService
        /// and DataNodeService, which read ClientConfig, need it assigned before use.
        /// </summary>
        public WcfDorveTiaClientManager(string sNetBios, string sRemoteMachineFQDN, string domainFQDN, int iPort, string clientId, string orgName, Guid orgId)
        {
            this._domainFQDN = domainFQDN;
            this._sRemoteMachineFQDN = sRemoteMachineFQDN;
            this._sNetBios = sNetBios;
            this._iPort = iPort;
            this.ClientId = clientId;
            this.OrganizationName = orgName;
            this.OrganizationId = orgId;
            // Only this constructor creates an empty GeneralLoginInfo; the configuration
            // constructor leaves LoginInfo null.
            this.LoginInfo = new GeneralLoginInfo();
            // The token address is formatted as FQDN, colon, port from the values just stored, so
            // it keeps this port even if ReplacePort changes _iPort later.
            this._tokenClientSide = new TokenGeneratorClientSideByAddress(
                ServiceDirector.TryGetService<IClusterController>(null),
                string.Format("{0}:{1}", this._sRemoteMachineFQDN, this._iPort),
                this.ClientId);
            this.IsManagedByTheConsole = true;
        }

        /// <summary>
        /// Builds a manager from a stored configuration model; cachedSettings may be null and is
        /// kept as given.
        /// </summary>
        public WcfDorveTiaClientManager(MonitorClientModel clientConfig, MonitorCachedSettings cachedSettings = null)
        {
            this.ClientConfig = clientConfig;
            this._domainFQDN = clientConfig.DomainFQDN;
            this._sRemoteMachineFQDN = clientConfig.ServrFQDN;
            this._sNetBios = clientConfig.NetBios;
            this._iPort = clientConfig.Port;
            this._ignoreSolveSSLErrorsCOP = clientConfig.IsIgnoreSolveSSLErrorsCOP;
            this.ClientId = clientConfig.ClientId;
            this.OrganizationName = clientConfig.OrganizationName;
            Guid orgId;
            // An OrganizationId string that is null or not a valid GUID leaves OrganizationId as
            // Guid.Empty.
            if (Guid.TryParse(clientConfig.OrganizationId, out orgId))
            {
                this.OrganizationId = orgId;
            }
            this._cachedSettings = cachedSettings;
            this._tokenClientSide = new TokenGeneratorClientSideByAddress(
                ServiceDirector.TryGetService<IClusterController>(null),
                string.Format("{0}:{1}", this._sRemoteMachineFQDN, this._iPort),
                this.ClientId);
            this.IsManagedByTheConsole = true;
        }

        /// <summary>
        /// Within three seconds of a stop-reason lookup attempt, GetStopReasonDescription returns
        /// the generic stop message without touching the registry or the license service again.
        /// </summary>
        private static readonly TimeSpan StopReasonCacheDuration = TimeSpan.FromSeconds(3);
        /// <summary>
        /// Longest time a caller waits for the remote registry read. A slower read keeps running
        /// and blocks further reads until it completes.
        /// </summary>
        private static readonly TimeSpan RegistryReadTimeout = TimeSpan.FromSeconds(2);
        private static log4net.ILog log = log4net.LogManager.GetLogger("WcfMonitorClientManager");

        /// <summary>
        /// Resolved at most once per process through DNS. ExecutionAndPublication lets a single
        /// thread run the lookup, and any resolution error falls back to the bare machine name.
        /// </summary>
        private static readonly Lazy<string> LocalMachineFqdn = new Lazy<string>(() =>
        {
            try
            {
                return System.Net.Dns.GetHostEntry(Environment.MachineName).HostName;
            }
            catch { return Environment.MachineName; }
        }, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        /// <summary>
        /// Longest wait for the console-side license request in TryCheckLicenseFromConsole.
        /// </summary>
        private static readonly TimeSpan LicenseCheckTimeout = TimeSpan.FromSeconds(3);

        /// <summary>
        /// The setter raises MonitorClientStateChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public eMonitorClientState MonitorClientState
        {
            get
            {
                return this._MonitorClientState;
            }
            set
            {
                this._MonitorClientState = value;
                this.FireMonitorClientStateChanged(value);
            }
        }

        /// <summary>
        /// Setting false raises PreferredServerChanged and then MonitorConfigurationError; setting
        /// true raises only the first.
        /// </summary>
        public bool ConnectedToPreferredServer
        {
            get
            {
                return this._ConnectedToPreferredServer;
            }
            set
            {
                this._ConnectedToPreferredServer = value;
                this.FirePreferredServerChanged(value);
                if (!this._ConnectedToPreferredServer)
                {
                    this.FireMonitorConfigurationError();
                }
            }
        }

        /// <summary>
        /// State of the Monitor. Some state changes represent an operation result.
        /// </summary>
        public eMonitorStatus State
        {
            get
            {
                return this._MonitorStatus;
            }
            // Order matters. The timestamp and ErrorDescription are updated before StateChanged
            // fires, so handlers read a description matching the new status. MonitorClientState is
            // derived last, so its event follows StateChanged.
            set
            {
                // Leaving Stopped discards the cached stop reason, the throttle time and the
                // reference to any registry read, so the next stop starts a fresh lookup even if
                // an older read is still running.
                if (this._MonitorStatus == eMonitorStatus.Stopped && value != eMonitorStatus.Stopped)
                {
                    this._cachedStopReason = null;
                    Interlocked.Exchange(ref this._stopReasonCacheTime, 0);
                    this._activeRegistryTask = null;
                }

                this._MonitorStatus = value;
                // Local time, unlike the UTC ticks used for the stop-reason throttle.
                this.LastStateTimeStamp = DateTime.Now;

                // For Stopped this can block the calling thread for the two-second registry wait
                // plus the three-second license wait before any event fires.
                this.SetErrorDescription(this._MonitorStatus);
                this.FireStateChanged(this._MonitorStatus);
                this.SetClientStateFromMonitorStatus(this._MonitorStatus);
            }
        }

        public bool IsManagedByTheConsole
        {
            get
            {
                return this._isManagedByTheConsole;
            }
            set
            {
                this._isManagedByTheConsole = value;
            }
        }

        public DateTime LastStateTimeStamp
        {
            get
            {
                return this._lastStateTimeStamp;
            }
            set
            {
                this._lastStateTimeStamp = value;
            }
        }

        /// <summary>
        /// Maps the detailed status to Ready, Warning or Error. Statuses not listed, such as
        /// Disconnected, LoggedIn or StatusCheckInProgress, fall to the default and give Warning.
        /// </summary>
        private void SetClientStateFromMonitorStatus(eMonitorStatus status)
        {
            // A version mismatch forces Error whatever the status; the MismatchVersion setter
            // itself assigns UpgradeNeeded, which lands here.
            if (MismatchVersion)
            {
                this.MonitorClientState = eMonitorClientState.Error;
                return;
            }

            switch (status)
            {
                case eMonitorStatus.Running:
                    // Running is Ready when at least one resource is connected or none are
                    // configured: 3 of 5 or 0 of 0 gives Ready, and 0 of 5 gives Error.
                    if (this.ConnectedResources > 0 || this.TotalResources == 0)
                    {
                        this.MonitorClientState = eMonitorClientState.Ready;
                        return;
                    }
                    else
                    {
                        this.MonitorClientState = eMonitorClientState.Error;
                        return;
                    }
                case eMonitorStatus.Login:
                case eMonitorStatus.ConfigurationLoaded:
                case eMonitorStatus.PendingSetup:
                case eMonitorStatus.StartingMonitor:
                case eMonitorStatus.StoppingMonitor:
                case eMonitorStatus.Uninstalling:
                case eMonitorStatus.Started:
                case eMonitorStatus.Redeploy:
                    this.MonitorClientState = eMonitorClientState.Warning;
                    return;
                case eMonitorStatus.Stopped:
                case eMonitorStatus.Loggedoff:
                case eMonitorStatus.Unreachable:
                case eMonitorStatus.UpgradeNeeded:
                case eMonitorStatus.AdvancedLoginFailed:
                case eMonitorStatus.CoordinatorNorAvailable:
                case eMonitorStatus.DotNETFrameworkError:
                    this.MonitorClientState = eMonitorClientState.Error;
                    return;
                default:
                    this.MonitorClientState = eMonitorClientState.Warning;
                    return;
            }
        }

        /// <summary>
        /// Statuses without a case here, such as Running, Started, Loggedoff, UpgradeNeeded and
        /// CoordinatorNorAvailable, leave the previous ErrorDescription in place. Each assignment
        /// passes through the ErrorDescription setter, which ignores a value that differs from the
        /// current one only in case.
        /// </summary>
        private void SetErrorDescription(eMonitorStatus status)
        {
            switch (status)
            {
                case eMonitorStatus.StatusCheckInProgress:
                    this.ErrorDescription = "None - This status should never appear. Try to restart or reinstall the service.";
                    break;
                case eMonitorStatus.Disconnected:
                    this.ErrorDescription = "Disconnected - Status not yet retrieved or communication lost.";
                    break;
                case eMonitorStatus.LoggedIn:
                    this.ErrorDescription = "Login successful. Loading configuration...";
                    break;
                case eMonitorStatus.ConfigurationLoaded:
                    this.ErrorDescription = "Configuration Loaded. Entering the Running state...";
                    break;
                case eMonitorStatus.PendingSetup:
                    this.ErrorDescription = "Pending Setup - Monitor Service installed but not yet configured. Please run configuration wizard.";
                    break;
                case eMonitorStatus.StartingMonitor:
                    this.ErrorDescription = "Starting Monitor Service...";
                    break;
                case eMonitorStatus.Login:
                    this.ErrorDescription = "Login in progress...";
                    break;
                case eMonitorStatus.StoppingMonitor:
                    this.ErrorDescription = "Stopping Monitor Service...";
                    break;
                case eMonitorStatus.Uninstalling:
                    this.ErrorDescription = "Uninstalling Monitor Service...";
                    break;
                case eMonitorStatus.Unreachable:
                    this.ErrorDescription = "Console cannot connect to the Monitor machine on TCP port 40706. Verify network connectivity and ensure that firewall settings allow traffic on this port";
                    break;
                case eMonitorStatus.Stopped:
                    // Computed by GetStopReasonDescription, which may read the registry and query
                    // the license service.
                    this.ErrorDescription = this.GetStopReasonDescription();
                    break;
                case eMonitorStatus.Redeploy:
                    this.ErrorDescription = "Not Found - ZalriVio Monitor service does not exist on this machine. Please reinstall or remove this monitor instance.";
                    break;
                case eMonitorStatus.AdvancedLoginFailed:
                    this.ErrorDescription = "Failed to authenticate using advanced authentication";
                    break;
                case eMonitorStatus.DotNETFrameworkError:
                    this.ErrorDescription = "Install .NET FW 4.8 on the target machine.";
                    break;
            }
        }

        /// <summary>
        /// Returns the last stop reason recorded on the monitor machine, or null when it is absent,
        /// still being read, slow or failing. A local monitor is read synchronously with no
        /// timeout. A remote one is read on a pool thread with a wait of at most
        /// RegistryReadTimeout, and only one remote read may be outstanding per instance.
        /// </summary>
        private string ReadLastStopReasonFromRegistry()
        {
            try
            {
                var serverFQDN = this._sRemoteMachineFQDN;

                if (this.IsLocalMonitor(serverFQDN))
                {
                    return ReadStopReasonLocally();
                }

                // Snapshot of the outstanding read; the compare-and-swap below succeeds only if no
                // other thread replaced it in the meantime.
                var currentTask = this._activeRegistryTask;

                if (currentTask != null)
                {
                    // A pending read means an earlier caller timed out. Returning null here stops
                    // further threads from being started against the same unresponsive machine.
                    if (!currentTask.IsCompleted)
                    {
                        log.Debug($"Skipping registry read - previous task still pending for {serverFQDN}");
                        return null;
                    }
                    // else: old task is done, safe to fall through and start a new one
                }

                // The task is started before the swap, so a caller that loses the race below
                // leaves its read running with no one waiting on it.
                var newTask = Task.Run(() => ReadStopReasonRemotely(serverFQDN));

                // Exactly one of several concurrent callers installs its task; the others return
                // null instead of waiting.
                if (Interlocked.CompareExchange(ref this._activeRegistryTask, newTask, currentTask) != currentTask)
                {
                    log.Debug($"Skipping registry read - concurrent task started for {serverFQDN}");
                    return null;
                }

                try
                {
                    // On timeout the task stays in _activeRegistryTask, so later calls return null
                    // until it finishes.
                    if (newTask.Wait(RegistryReadTimeout))
                    {
                        return newTask.Result;
                    }

                    log.Debug($"Registry read timed out after {RegistryReadTimeout.TotalSeconds}s for {serverFQDN}");
                }
                catch (AggregateException ex)
                {
                    // Wait delivers exceptions from the remote read wrapped in an
                    // AggregateException; the inner message is logged when present.
                    log.Debug($"Registry read failed for {serverFQDN}: {ex.InnerException?.Message ?? ex.Message}");
                }

                return null;
            }
            catch (Exception ex)
            {
                // Any other error, such as a failing local registry open, is logged at debug level
                // and treated as no reason.
                log.Debug($"Could not read last stop reason from registry on {this._sRemoteMachineFQDN}: {ex.Message}");
            }
            return null;
        }

        /// <summary>
        /// Reads LastStopReason under the fixed subkey of HKEY_USERS on this machine. A missing key
        /// or a non-string value gives null.
        /// </summary>
        private static string ReadStopReasonLocally()
        {
            var registrySId = @"S-1-5-20\Software\CalnoRix\ZalriVio\MonitorSvc\ForceStopMonitor";
            using (var users = Microsoft.Win32.Registry.Users.OpenSubKey(registrySId))
            {
                return users?.GetValue("LastStopReason") as string;
            }
        }

        /// <summary>
        /// Opens HKEY_USERS on the named machine through the remote registry API, which throws if
        /// the machine cannot be reached or access is refused. The caller sees such a failure as an
        /// AggregateException.
        /// </summary>
        private static string ReadStopReasonRemotely(string serverFQDN)
        {
            const string registrySId = @"S-1-5-20\Software\CalnoRix\ZalriVio\MonitorSvc\ForceStopMonitor";
            using (var baseKey = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.Users, serverFQDN))
            using (var key = baseKey.OpenSubKey(registrySId))
            {
                return key?.GetValue("LastStopReason") as string;
            }
        }

        private bool IsLocalMonitor(string serverFQDN)
        {
            if (string.IsNullOrEmpty(serverFQDN))
                return true;

            var localMachineName = Environment.MachineName;
            var localMachineFqdn = LocalMachineFqdn.Value;

            return string.Equals(serverFQDN, localMachineName, StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(serverFQDN, localMachineFqdn, StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(serverFQDN, "localhost", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(serverFQDN, ".", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(serverFQDN, "127.0.0.1", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Produces the Stopped description. A cached reason wins. Otherwise at most one lookup per
        /// three seconds tries the registry and then the license check, caching the first non-empty
        /// answer until State leaves Stopped. Example: a lookup at 0 s finds nothing, a call at 1.5
        /// s returns the generic message at once, and a call at 3.2 s looks again.
        /// </summary>
        private string GetStopReasonDescription()
        {
            if (this._cachedStopReason != null)
            {
                return this._cachedStopReason;
            }

            if (DateTime.UtcNow.Ticks - Interlocked.Read(ref this._stopReasonCacheTime) < StopReasonCacheDuration.Ticks)
            {
                return "The Monitor service stopped!";
            }

            // Recorded before the slow reads, so the three-second window counts from the start of
            // this attempt and callers that overlap with it get the generic text.
            Interlocked.Exchange(ref this._stopReasonCacheTime, DateTime.UtcNow.Ticks);

            string registryReason = ReadLastStopReasonFromRegistry();
            if (!string.IsNullOrEmpty(registryReason))
            {
                this._cachedStopReason = registryReason;
                return this._cachedStopReason;
            }

            // Reached only when the registry gave nothing.
            string licenseCheckReason = TryCheckLicenseFromConsole();
            if (!string.IsNullOrEmpty(licenseCheckReason))
            {
                this._cachedStopReason = licenseCheckReason;
                return this._cachedStopReason;
            }

            // Nothing is cached here, so the next call after the window retries both sources.
            return "The Monitor service stopped!";
        }

        /// <summary>
        /// Returns the license message only for a definite answer: a 404, a status other than
        /// "active" in any letter case, or an expiry date that parses and is not later than now.
        /// Any other result, including no session organization, a timeout, a non-404 failure or an
        /// exception, gives null so the caller keeps the generic text.
        /// </summary>
        private string TryCheckLicenseFromConsole()
        {
            try
            {
                var currentSession = ZalriVioSession.Current;
                // Uses the console session's organization, not this manager's OrganizationId.
                if (currentSession?.OrganizationContext?.Organization?.OrganizationId == null)
                    return null;

                string organizationIdStr = currentSession.OrganizationContext.Organization.OrganizationId.ToString();

                var licenseManager = new DexLicenseManager();
                // Task.Run unwraps the asynchronous call, so the wait below can be bounded by
                // LicenseCheckTimeout.
                var licenseTask = Task.Run(() => licenseManager.GetLicenseAsync(organizationIdStr));

                // After a timeout the request keeps running, and its outcome is never read.
                if (!licenseTask.Wait(LicenseCheckTimeout))
                {
                    log.Debug($"TryCheckLicenseFromConsole: Timed out for OrgId: {organizationIdStr}");
                    return null;
                }

                // Exceptions from the request surface as an AggregateException and reach the outer
                // catch.
                var result = licenseTask.Result;

                if (result?.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    log.Debug($"TryCheckLicenseFromConsole: License not found (404) for OrgId: {organizationIdStr}");
                    return "Invalid, expired or missing license. The Monitor service stopped!";
                }

                if (result?.IsSuccess == true)
                {
                    if (result.Result != null)
                    {
                        var licenseData = result.Result;

                        if (!string.Equals(licenseData.Status, "active", StringComparison.OrdinalIgnoreCase))
                        {
                            log.Debug($"TryCheckLicenseFromConsole: License status is '{licenseData.Status}' for OrgId: {organizationIdStr}");
                            return "Invalid, expired or missing license. The Monitor service stopped!";
                        }

                        // A missing or unparseable ExpireDate counts as not expired. Parsing uses
                        // the current culture, and the result is compared against UTC now.
                        if (!string.IsNullOrEmpty(licenseData.ExpireDate))
                        {
                            if (DateTime.TryParse(licenseData.ExpireDate, out DateTime expireDate))
                            {
                                if (expireDate <= DateTime.UtcNow)
                                {
                                    log.Debug($"TryCheckLicenseFromConsole: License expired on {expireDate:yyyy-MM-dd} for OrgId: {organizationIdStr}");
                                    return "Invalid, expired or missing license. The Monitor service stopped!";
                                }
                            }
                        }
                    }
                }

                return null; 
            }
            catch (Exception ex)
            {
                log.Debug($"TryCheckLicenseFromConsole: Exception: {ex.Message}");
                return null;
            }
        }
        
        public bool DeleteProfile
        {
            get
            {
                return this._DeleteProfile;
            }
            set
            {
                this._DeleteProfile = value;
            }
        }

        /// <summary>
        /// Number of connected inbound agents to this monitor (resource monitoring)
        /// </summary>
        public int ConnectedInboundAgents
        {
            get
            {
                return this._iConnectedInboundAgents;
            }
            set
            {
                this._iConnectedInboundAgents = value;
            }
        }

        /// <summary>
        /// Number of connected outbound agents to this monitor (resource monitoring)
        /// </summary>
        public int ConnectedOutboundAgents
        {
            get
            {
                return this._iConnectedOutboundAgents;
            }
            set
            {
                this._iConnectedOutboundAgents = value;
            }
        }

        /// <summary>
        /// Number of connected inbound resources to this monitor (hypervisors, xd sites, agents, cna)
        /// </summary>
        public int ConnectedInboundResources
        {
            get
            {
                // Sum of the five inbound counters, without outbound agents: 4 agents, 1
                // hypervisor, 0 sites, 2 clouds and 0 NetScalers give 7.
                return this.ConnectedInboundAgents + this.ConnectedHypervisors + this.ConnectedXDSites + this.ConnectedClouds + this.ConnectedNetScalers;
            }
        }

        /// <summary>
        /// Number of connected resources. For external monitors - number of connected computers, for monitor of type cluster - number of connected data sources( agents, hypervisors, xd sites , netScalers, clouds )
        /// </summary>
        public int ConnectedResources
        {
            get
            {
                return this._ConnectedResources;
            }
            set
            {
                this._ConnectedResources = value;
            }
        }

        /// <summary>
        /// Number of total resources. For external monitors - number of total computers, for monitor of type cluster - number of total data sources( agents, hypervisors, xd sites, netScalers, clouds )
        /// </summary>
        public int TotalResources
        {
            get
            {
                return this._TotalResources;
            }
            set
            {
                this._TotalResources = value;
            }
        }

        /// <summary>
        /// Number of Connected Hypervisors - monitor of type Cluster
        /// </summary>        
        public int ConnectedHypervisors
        {
            get
            {
                return this._connectedHypervisors;
            }
            set
            {
                this._connectedHypervisors = value;
            }
        }

        /// <summary>
        /// Number of Connected XenDesktop Sites - monitor of type Cluster
        /// </summary>        
        public int ConnectedXDSites
        {
            get
            {
                return this._ConnectedXDSites;
            }
            set
            {
                this._ConnectedXDSites = value;
            }
        }

        /// <summary>
        /// Number of Connected Private Cloud Accounts - monitor of type Cluster
        /// </summary>    
        public int ConnectedClouds
        {
            get
            {
                return this._connectedClouds;
            }
            set
            {
                this._connectedClouds = value;
            }
        }

        public int ConnectedNetScalers
        {
            get
            {
                return this._connectedNetScalers;
            }
            set
            {
                this._connectedNetScalers = value;
            }
        }

        /// <summary>
        /// ClientId for current monitor, used in connect and disconnect methods
        /// </summary>
        public string ClientId
        {
            get
            {
                return clientId;
            }
            private set
            {
                clientId = value;
            }
        }

        /// <summary>
        /// The server FQDN of the monitor service
        /// </summary>
        public string ServerFQDN
        {
            get
            {
                return this._sRemoteMachineFQDN;
            }
        }

        /// <summary>
        /// The server NetBios name of the monitor service
        /// </summary>
        public string NetBios
        {
            get
            {
                return this._sNetBios;
            }
        }

        /// <summary>
        /// The service port of the monitor service
        /// </summary>
        public int Port
        {
            get
            {
                return this._iPort;
            }
        }

        public bool IsIgnoreSolveSSLErrorsCOP
        {
            get
            {
                return this._ignoreSolveSSLErrorsCOP;
            }
        }

        /// <summary>
        /// The domain FQDN of the monitor service account
        /// </summary>
        public string DomainFQDN
        {
            get
            {
                return this._domainFQDN;
            }
        }

        /// <summary>
        /// Gets or sets the organization name
        /// </summary>
        public string OrganizationName
        {
            get
            {
                return sOrganizationName;
            }
            set
            {
                sOrganizationName = value;
            }
        }

        /// <summary>
        /// Gets or sets the organization ID.
        /// </summary>
        public Guid OrganizationId
        {
            get
            {
                return this.oOrganizationId;
            }
            set
            {
                this.oOrganizationId = value;
            }
        }

        /// <summary>
        /// Description - but for current status only
        /// </summary>
        public string ErrorDescription
        {
            get
            {
                return _ErrorDescription;
            }
            set
            {
                // Case-insensitive comparison, so replacing "login in progress..." with "Login in
                // progress..." is ignored and keeps the old casing.
                if (String.Compare(this._ErrorDescription, value, true) == 0)
                {
                    return;
                }
                this._ErrorDescription = value;
                // An empty value recomputes the text from the current State. For statuses without
                // a case in SetErrorDescription it then stays empty.
                if (String.IsNullOrEmpty(this._ErrorDescription))
                {
                    SetErrorDescription(this.State);
                }
            }
        }

        public string Roles
        {
            get
            {
                return sRoles;
            }
            private set
            {
                sRoles = value;
            }
        }

        public MonitorClientModel ClientConfig
        {
            get
            {
                return this.oClientConfig;
            }
            set
            {
                this.oClientConfig = value;
            }
        }

        public bool SolVEDisconnected
        {
            get
            {
                return this._solvedisconnected;
            }
            set
            {
                // Events fire only on a real change. True sends the "Solve is Disconnected."
                // description, and false clears it with an empty description.
                if (this._solvedisconnected == value)
                {
                    return;
                }

                this._solvedisconnected = value;

                if (this._solvedisconnected)
                {
                    this.FireStateDescriptionChanged(string.Format("Solve is Disconnected."));
                }
                else
                {
                    this.FireStateDescriptionChanged(string.Empty);
                }
            }
        }

        public bool MismatchVersion
        {
            get
            {
                return this._mismatchVersion;
            }
            set
            {
                // Only a change acts. Turning it on sets State to UpgradeNeeded, which also forces
                // MonitorClientState to Error, and then reports RunnigVersion, so RunnigVersion
                // must be assigned first to appear in the message. Turning it off clears the
                // description but leaves State as it was.
                if (this._mismatchVersion == value)
                {
                    return;
                }

                this._mismatchVersion = value;

                if (this._mismatchVersion)
                {
                    this.State = eMonitorStatus.UpgradeNeeded;
                    this.FireStateDescriptionChanged(string.Format("Version mismatch. Running: {0}", this.RunnigVersion));
                }
                else
                {
                    this.FireStateDescriptionChanged(string.Empty);
                }
            }
        }

        public string RunnigVersion
        {
            get
            {
                return this._versionString;
            }
            set
            {
                this._versionString = value;
            }
        }

        public int RunningPort
        {
            get
            {
                return this._runningPort;
            }
            set
            {
                this._runningPort = value;
            }
        }

        public GeneralLoginInfo LoginInfo
        {
            get
            {
                return this._loginInfo;
            }
            set
            {
                this._loginInfo = value;
            }
        }

        public bool PortReplaced
        {
            get
            {
                return this._portReplaced;
            }
            set
            {
                // Only a change raises the description. The text quotes RunningPort and the
                // configured port as they are at that moment, so RunningPort must be set first to
                // appear correctly.
                if (this._portReplaced == value)
                {
                    return;
                }
                this._portReplaced = value;
                this.FireStateDescriptionChanged(string.Format("Port replaced. Running with port: {0} , Desirable port: {1} ", this._runningPort, this._iPort));
            }
        }

        public bool Aborted
        {
            get
            {
                return this._Aborted;
            }

            private set
            {
                this._Aborted = value;
            }
        }

        public bool IsConnected
        {
            get
            {
                return this._IsConnected;
            }
            private set
            {
                this._IsConnected = value;
            }
        }

        public bool IsRunning
        {
            get
            {
                return this._IsRunning;
            }
            set
            {
                // Raises RunningStateChanged on every assignment, whether or not the value
                // changed.
                this._IsRunning = value;
                this.FireRunningStateChanged(new RunningStateChangedEventArgs(value));
            }
        }

        public MonitorCachedSettings CachedSettings
        {
            get
            {
                return this._cachedSettings;
            }
            set
            {
                this._cachedSettings = value;
            }
        }

        public event EventHandler<RunningStateChangedEventArgs> RunningStateChanged;

        /// <summary>
        /// Each Fire helper runs its handlers synchronously on the thread that changed the
        /// property; nothing is raised when no handler is attached.
        /// </summary>
        private void FireRunningStateChanged(RunningStateChangedEventArgs e)
        {
            if (this.RunningStateChanged != null)
            {
                this.RunningStateChanged.Invoke(this, e);
            }
        }

        public event EventHandler<PreferredServerChangedEventArgs> PreferredServerChanged;

        private void FirePreferredServerChanged(bool connectedToPreferred)
        {
            if (this.PreferredServerChanged != null)
            {
                this.PreferredServerChanged(this, new PreferredServerChangedEventArgs(connectedToPreferred));
            }
        }

        /// <summary>
        /// Public, so callers can raise it directly; ConnectedToPreferredServer also raises it when
        /// set to false.
        /// </summary>
        public void FireMonitorConfigurationError()
        {
            if (this.MonitorConfigurationError != null)
            {
                this.MonitorConfigurationError(this, new MonitorConfigurationErrorEventArgs() { MonitorClient = this });
            }
        }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        private void FireStateChanged(eMonitorStatus state)
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(this, new StateChangedEventArgs(state, this.ConnectedResources));   // In this case ConnectedResource is the number of participants in the monitor. New name would be ParticipantsCount
            }
        }

        public event EventHandler<MonitorClientStateChangedEventArgs> MonitorClientStateChanged;

        private void FireMonitorClientStateChanged(eMonitorClientState state)
        {
            if (this.MonitorClientStateChanged != null)
            {
                // Subscribers receive ConnectedResources as ConectedComputers alongside the new
                // client state.
                this.MonitorClientStateChanged(this, new MonitorClientStateChangedEventArgs(state) { ConectedComputers = this.ConnectedResources });
            }
        }

        public event EventHandler<StateChangedEventArgs> StateDescriptionChanged;

        private void FireStateDescriptionChanged(string stateDescription)
        {
            if (this.StateDescriptionChanged != null)
            {
                // Uses the description form of StateChangedEventArgs, so subscribers get text
                // rather than a status.
                this.StateDescriptionChanged(this, new StateChangedEventArgs(stateDescription));
            }
        }


        public event EventHandler<EventArgs> ConnectedDataSourcesChanged;

        /// <summary>
        /// Raised only by GetDataSourcesStateAsync, synchronously.
        /// </summary>
        private void FireConnectedDataSourcesChanged()
        {
            if (this.ConnectedDataSourcesChanged != null)
            {
                this.ConnectedDataSourcesChanged(this, new EventArgs());
            }
        }

        public DateTime LastUploadTime
        {
            get
            {
                return this.lastUploadTime;
            }

            set
            {
                // Raises LastUploadTimeChanged on every assignment.
                this.lastUploadTime = value;
                this.FireLastUploadTimeChanged(value);
            }
        }

        //using an event to indicate the last upload time
        public event EventHandler<LastUploadTimeChangedEventArgs> LastUploadTimeChanged;

        private void FireLastUploadTimeChanged(DateTime lastUploadTime)
        {
            if (this.LastUploadTimeChanged != null)
            {
                this.LastUploadTimeChanged(this, new LastUploadTimeChangedEventArgs(lastUploadTime));
            }
        }

        public event EventHandler<MonitorConfigurationErrorEventArgs> MonitorConfigurationError;

        /// <summary>
        /// Changes the port that GetUri uses for the next proxy opened. The current proxy, the
        /// token address, and the MonitorStatusService and DataNodeService addresses, which read
        /// ClientConfig.Port, are unaffected.
        /// </summary>
        public void ReplacePort(int port)
        {
            this._iPort = port;
        }

        /// <summary>
        /// Abort this client, this code will cancel all operations and will fail logins. This info is under monitor
        /// </summary>
        public void Abort()
        {
            // Only sets the flag; no proxy is closed, and nothing in this class reads it besides
            // the property.
            this.Aborted = true;
        }

        /// <summary>
        /// Tears down the current proxy; does nothing when there is none.
        /// </summary>
        public void CloseOldProxy()
        {
            if (this._currentProxy != null)
            {
                // Handlers are detached first, so this deliberate close does not run
                // InnerChannel_Closing, which would set Disconnected and log statistics.
                this._currentProxy.InnerChannel.Faulted -= this.InnerChannel_Faulted;
                this._currentProxy.InnerChannel.Closing -= this.InnerChannel_Closing;
                // If any of these Close calls throws, for example on a faulted channel, the
                // remaining steps are skipped and the proxy reference is kept.
                this._currentProxy.InnerChannel.Close();
                this._currentProxy.ChannelFactory.Close();
                this._currentProxy.Close();
                this._currentProxy = null;

                // Makes the next GetConnectedClient open with the longer 10-second timeout.
                this.AfterInitClient = true;
                this.IsConnected = false;
            }
        }

        public void OpenProxy()
        {
            log.Debug($"event_name=openingProxy state={this._currentProxy?.State} isConnected={this.IsConnected}");

            // An existing proxy is kept only while it is flagged connected and its state is Opened
            // or Opening; otherwise a new one is opened.
            if ((this._currentProxy != null) && this.IsConnected && ((this._currentProxy.State == CommunicationState.Opened) || (this._currentProxy.State == CommunicationState.Opening)))
            {
                return;
            }

            WcfDorveTiaClient client;
            // TryOpenProxyToService has already swallowed the underlying error, so callers see
            // only this generic exception.
            if (!this.TryOpenProxyToService(out client))
            {
                throw new InvalidOperationException("Failed to open proxy to service");
            }
            // The previous proxy is not closed here; only its channel handlers are moved to the
            // new one.
            this.UpdateConnectedProxy(client);
        }

        /// <summary>
        /// Stores client as the current proxy and moves the Faulted and Closing handlers to it.
        /// IsConnected ends up true only if the new inner channel is already Opened, and a null
        /// client clears the connection. AfterInitClient is cleared even when the channel is not
        /// Opened.
        /// </summary>
        private void UpdateConnectedProxy(WcfDorveTiaClient client)
        {
            if (this._currentProxy != null)
            {
                this._currentProxy.InnerChannel.Faulted -= this.InnerChannel_Faulted;
                this._currentProxy.InnerChannel.Closing -= this.InnerChannel_Closing;
            }

            this._currentProxy = client;
            if (this._currentProxy != null)
            {
                this._currentProxy.InnerChannel.Faulted += this.InnerChannel_Faulted;
                this._currentProxy.InnerChannel.Closing += this.InnerChannel_Closing;
                this.IsConnected = true;
                this.AfterInitClient = false;
                if(this._currentProxy.InnerChannel.State != CommunicationState.Opened)
                {
                    this.IsConnected = false;
                }
            }
            else
            {
                this.IsConnected = false;
            }
        }

        /// <summary>
        /// Converts every failure of OpenClient, including a failed insecure fallback, into false
        /// with client left null. A timeout of 0 keeps the binding's default open timeout.
        /// </summary>
        private bool TryOpenProxyToService(out WcfDorveTiaClient client, int openTimeoutInSeconds = 0)
        {
            client = null;
            try
            {
                client = OpenClient(secure: true, enableFallback: true, openTimeoutInSeconds);
                return true;
            }
            catch (EndpointNotFoundException)
            {
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Opens a proxy to the monitor's endpoint. A secure attempt requires TLS, sets an expected
        /// DNS identity and adds the authentication behavior. A ProtocolException then triggers one
        /// insecure retry with fallback disabled, so at most two attempts are made. Any other
        /// exception, such as EndpointNotFoundException or a timeout, propagates.
        /// </summary>
        public WcfDorveTiaClient OpenClient(bool secure, bool enableFallback, int openTimeoutInSeconds = 0)
        {
            try
            {
                var oBinding = CalnoRix.ZalriVio.Utils.AuthenticatebleBinding;

                if (secure)
                {
                    oBinding.RequireTLS();
                }

                // Zero or a negative value leaves the binding's OpenTimeout untouched.
                if (openTimeoutInSeconds > 0)
                {
                    oBinding.OpenTimeout = TimeSpan.FromSeconds(openTimeoutInSeconds);
                }

                WcfDorveTiaClient oWS = null;
                var sUri = String.Empty;

                // GetUri is virtual, and the scheme comes from the binding.
                sUri = GetUri(oBinding);

                // Only the secure address carries this expected service identity.
                var identity = new DnsEndpointIdentity("dorveTia");

                EndpointAddress address = secure
                    ? new EndpointAddress(new Uri(sUri), identity)
                    : new EndpointAddress(new Uri(sUri));

                // Passing this object as the InstanceContext makes it the callback target for the
                // duplex contract.
                oWS = new WcfDorveTiaClient(new InstanceContext(this), oBinding, address);

                oWS.ChannelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;

                if (secure)
                {
                    // The inspector is given the shared token generator. Only secure proxies get
                    // this behavior, so the insecure fallback sends messages without it.
                    var authenticationMessageInspector = new CalnoRix.ZalriVio.Client.ClusterMonitor.Security.MonitorAuthenticationMessageInspector(typeof(IBelmeZoService))
                    {
                        TokenGeneratorClientSide = this._tokenClientSide
                    };

                    oWS.Endpoint.EndpointBehaviors.Add(new CalnoRix.ZalriVio.Client.ClusterMonitor.Security.MonitorAuthenticationBehavior(authenticationMessageInspector));
                }

                log.Debug(string.Format($"event_name=openingWcfDorveTiaClient enableFallback={enableFallback}, address={address?.Uri}"));
                // Only a ProtocolException raised here or in the steps above leads to the
                // fallback.
                oWS.Open();
                log.Debug("event_name=openedWcfDorveTiaClient");

                return oWS;
            }
            catch (ProtocolException ex)
            {
                log.Debug(string.Format($"event_name=openWcfDorveTiaClientFailed enableFallback={enableFallback}"), ex);

                if (enableFallback) // if failed to communicate securely fallback to insecure protocol
                {
                    // enableFallback is false on the retry, so the recursion ends after one extra
                    // attempt, and a second ProtocolException is rethrown.
                    return this.OpenClient(secure: false, enableFallback: false, openTimeoutInSeconds);
                }

                throw;
            }
        }

        #region Statistics
        /// <summary>
        /// Writes a JSON snapshot of the current configuration, status, errors and login info to
        /// the debug log; nothing is sent elsewhere. ReferenceLoopHandling.Ignore skips references
        /// back to an object already being written, so cyclic graphs do not throw.
        /// </summary>
        private void BroadCastStatistics()
        {
            var stats = new
            {
                ClientConfig = this.ClientConfig,
                State = this.State,
                IsConnected = this.IsConnected,
                MonitorState = this.MonitorClientState,
                ErrorDescription = this.ErrorDescription,
                ErrorBuffer = this.ErrorsBuffer,
                LoginInfo = this.LoginInfo
            };


            JsonSerializerSettings serializerSettings = new JsonSerializerSettings()
            {
                MaxDepth = 5,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };

            log.Debug(JsonConvert.SerializeObject(stats, serializerSettings));
        }
        #endregion

        /// <summary>
        /// Runs when the proxy channel starts closing, except after CloseOldProxy has detached it.
        /// </summary>
        private void InnerChannel_Closing(Object sender, EventArgs e)
        {
            // An uninstall in progress keeps its Uninstalling status instead of showing
            // Disconnected.
            if (this.State != eMonitorStatus.Uninstalling)
            {
                this.State = eMonitorStatus.Disconnected;
            }
            // Marks that the next open should wait up to 10 seconds for the service to come back.
            this.AfterInitClient = true;
            this.IsConnected = false;

            this.BroadCastStatistics();
        }

        /// <summary>
        /// Only a Running monitor becomes Unreachable; other statuses stay. MonitorClientState is
        /// forced to Error afterwards, overriding what the State setter derived.
        /// </summary>
        private void InnerChannel_Faulted(Object sender, EventArgs e)
        {
            if (this.State == eMonitorStatus.Running)
            {
                this.State = eMonitorStatus.Unreachable;
            }
            this.AfterInitClient = true;
            this.IsConnected = false;
            this.MonitorClientState = eMonitorClientState.Error;

            this.BroadCastStatistics();
            log.Error($"WCF Channel Faulted, UI status updated.");
        }

        /// <summary>
        /// The next forwarding call opens a new proxy. The old one is not closed and keeps its
        /// handlers until UpdateConnectedProxy replaces it.
        /// </summary>
        public void MarkAsDisconnected()
        {
            this.IsConnected = false;
        }

        #region MonitorClient

        protected virtual string GetUri(NetTcpBinding oBinding)
        {
            return String.Format("{0}://{1}:{2}/{3}", oBinding.Scheme, this._sRemoteMachineFQDN, this._iPort, "dorveTia");
        }

        #endregion

        /// <summary>
        /// Pattern shared by the forwarding methods below: GetConnectedClient opens or reuses the
        /// proxy and stores it in _currentProxy, which is then called. With no connection the
        /// result is null, and exceptions from the remote call are not caught.
        /// </summary>
        public LoginInfoResponse GetLoginInfo(GetLoginInfoRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                log.Debug($"event_name=callingGetLoginInfo FQDN={this.ServerFQDN}");
                return this._currentProxy.GetLoginInfo(request);
            }
            else
            {
                log.Debug($"event_name=noOpenedProxyInGetLoginInfo FQDN={this.ServerFQDN}");
                return null;
            }
        }

        public ValidatePrimaryDomainIdentityResponse ValidatePrimaryDomainIdentity(ValidatePrimaryDomainIdentityRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.ValidatePrimaryDomainIdentity(request);
            }
            else
            {
                return null;
            }
        }

        public ValidateMonitorCredsResponse ValidateMonitorCreds(ValidateMonitorCredsRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.ValidateMonitorCreds(request);
            }
            else
            {
                return null;
            }
        }

        public LoginSettingsResponse GetLoginSettings(GetLoginSettingsRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.GetLoginSettings(request);
            }
            else
            {
                return null;
            }
        }

        public LoginSettingsResponse SetLoginSettings(SetLoginSettingsRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.SetLoginSettings(request);
            }
            else
            {
                return null;
            }
        }

        public LicenseInfoResponse GetLicenseInfo(LicenseInfoRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.GetLicenseInfo(request);
            }
            else
            {
                return null;
            }
        }

        public GetSharedCredentialsResponse[] GetMultipleMonitorCredentials(GetSharedCredentialsRequest[] request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.GetMultipleMonitorCredentials(request);
            }
            else
            {
                return null;
            }
        }

        public PrivateConfigurationSettingsResponse GetPrivateConfigurationSettings(PrivateConfigurationSettingsRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.GetPrivateConfigurationSettings(request);
            }
            else
            {
                return null;
            }
        }

        public PrivateConfigurationSettingsResponse SetPrivateConfigurationSettings(PrivateConfigurationSettingsRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.SetPrivateConfigurationSettings(request);
            }
            else
            {
                return null;
            }
        }

        public ResolveCredentialsResponse ResolveCredentials(ResolveCredentialsRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.ResolveCredentials(request);
            }
            else
            {
                return null;
            }
        }

        public ComputerStatusResponse GetComputerStatus(ComputerStatusRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.GetComputerStatus(request);
            }
            else
            {
                return null;
            }
        }

        public MonitorStatusRowResponse GetMonitorStatusRow(MonitorStatusRowRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.GetMonitorStatusRow(request);
            }
            else
            {
                return null;
            }
        }

        public ActivityInfoResponse GetActivityInfo(ActivityInfoRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.GetActivityInfo(request);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Makes no remote call and does not open a proxy.
        /// </summary>
        public void EmptyOperation()
        {
        }


        public MonitorBaseResponse CleanErrors(CleanErrorsRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.CleanErrors(request);
            }
            else
            {
                return null;
            }
        }


        public GetVersionInfoResponse GetVersionInfo(GetVersionInfoRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.GetVersionInfo(request);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// False covers both a missing connection and a refusal by the service;
        /// CacheMonitorSettingsWithResponse tells the two apart.
        /// </summary>
        public bool CacheMonitorSettings(MonitorCachedSettings cachedSettings)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.CacheMonitorSettings(cachedSettings);
            }
            else
            {
                return false;
            }
        }
        public MethodResponseOptions CacheMonitorSettingsWithResponse(MonitorCachedSettings cachedSettings)
        {
            if (this.GetConnectedClient() == null)
                return MethodResponseOptions.FailedDueToLackOfClient;

            if (!this._currentProxy.CacheMonitorSettings(cachedSettings))
                return MethodResponseOptions.FailedDueToUnKnownReason;

            return MethodResponseOptions.Successful;
        }

        /// <summary>
        /// Without a connection the request is dropped silently.
        /// </summary>
        public void FinalizeInstallation(CompateInstallRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                this._currentProxy.FinalizeInstallation(request);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Volatile so that other threads polling IsCheckingStatus see updates. It is a flag, not a
        /// counter, so with overlapping CheckStatus calls the first to finish clears it while
        /// another is still running.
        /// </summary>
        private volatile bool _checkingStatus = false;

        public bool IsCheckingStatus => this._checkingStatus;

        public MonitorBaseResponse CheckStatus(MonitorBaseRequest request)
        {
            try
            {
                this._checkingStatus = true;
                if (this.GetConnectedClient() != null)
                {
                    return this._currentProxy.CheckStatus(request);
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                // Cleared in finally, so an exception from the remote call still resets it.
                this._checkingStatus = false;
            }
        }

        /// <summary>
        /// Returns the current proxy while IsConnected is true, without checking its channel state;
        /// otherwise it tries to open a new one and returns null on failure. A new proxy whose
        /// channel is not yet Opened is still returned, but IsConnected stays false, so the next
        /// call opens another.
        /// </summary>
        private WcfDorveTiaClient GetConnectedClient()
        {
            if (!this.IsConnected || this._currentProxy == null)
            {
                WcfDorveTiaClient oTempClient;
                var retryTimeout = this.AfterInitClient ? 10 : 0; // If channel was closed gracefully we need retry for a while until service is up again to avoid CommunicationObjectFaultedException
                var opened = this.TryOpenProxyToService(out oTempClient, retryTimeout);

                if (!opened)
                {
                    return null;
                }

                this.UpdateConnectedProxy(oTempClient);
                return oTempClient;
            }
            else
            {
                return this._currentProxy;
            }
        }

        public void ResetAbort()
        {
            this.Aborted = false;
        }

        /// <summary>
        /// Stores the role names for the mask; any exception while formatting yields an empty
        /// string.
        /// </summary>
        public void SetRoles(int rolesMask)
        {
            try
            {
                this.Roles = GetRolesString((global::ZalriVio.ClusterMonitor.Shared.Interfaces.eRole)rolesMask);
            }
            catch
            {
                this.Roles = string.Empty;
            }
        }

        public ValidateScheduleExportParamsResponse ValidateScheduleExportParams(ValidateScheduleExportParamsRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.ValidateScheduleExportParams(request);
            }
            else
            {
                return null;
            }
        }

        public TestSMTPServerResponse TestSMTPServer(TestSMTPServerRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.TestSMTPServer(request);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The proxy is closed after the call whether it succeeded or threw, and any exception
        /// propagates. Closing the proxy also closes its inner channel, so InnerChannel_Closing
        /// marks the manager disconnected and the next call opens a new proxy.
        /// </summary>
        public GetSharedCredentialsResponse GetSharedCredentials(GetSharedCredentialsRequest request)
        {
            GetSharedCredentialsResponse response = null;
            if (this.GetConnectedClient() != null)
            {
                try
                {
                    response = this._currentProxy.GetSharedCredentials(request);
                }
                finally
                {
                    // A channel that faulted during the call is not closed here; the Faulted
                    // handler has already marked the manager disconnected.
                    if (this._currentProxy.InnerChannel.State == CommunicationState.Opened)
                    {
                        this._currentProxy.Close();
                    }
                }
            }
            return response;
        }

        public GetCredentialsForConsoleResponse GetCredentialsForConsole(GetCredentialsForConsoleRequest request)
        {
            GetCredentialsForConsoleResponse response = null;
            if (this.GetConnectedClient() != null)
            {
                try
                {
                    response = this._currentProxy.GetCredentialsForConsole(request);
                }
                catch (Exception ex)
                {
                    // Unlike GetSharedCredentials, errors from the call are logged here and null
                    // is returned.
                    log.ErrorFormat("Error in GetCredentialsForConsole - {0}", ex);
                }
                finally
                {
                    if (this._currentProxy.InnerChannel.State == CommunicationState.Opened)
                    {
                        this._currentProxy.Close();
                    }
                }
            }
            return response;
        }

        public GetLastUploadTimeResponse GetLastUploadTime(GetLastUploadTimeRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.GetLastUploadTime(request);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Queries the separate MonitorStatusService rather than the main proxy and returns "State
        /// Since Error" with single spaces between the parts. The raw Since text is appended only
        /// if it parses to a date other than DateTime.MinValue, and Error is added when present.
        /// Any failure is logged, and the text built so far, often empty, is returned.
        /// </summary>
        public string GetDataSourceStatus(string dataSourceId)
        {
            var strBuilder = new StringBuilder();

            try
            {
                if (this.MonitorStatusService != null)
                {
                    var request = new GetDataSourceStatusRequest();
                    request.DataSourceGuid = dataSourceId;

                    var response = this.MonitorStatusService.GetDataSourceStatus(request);
                    // Response, Status, State and Since must all be non-null, so a status without
                    // Since yields an empty string.
                    if ((response != null) && (response.Status != null) && (response.Status.State != null) && (response.Status.Since != null))
                    {
                        strBuilder.Append(response.Status.State);
                        DateTime since;
                        if (DateTime.TryParse(response.Status.Since, out since))
                        {
                            if (since != DateTime.MinValue)
                            {
                                strBuilder.Append(" " + response.Status.Since);
                            }
                        }

                        if (response.Status.Error != null)
                        {
                            strBuilder.Append(" " + response.Status.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("FailedToRetrievStatus", ex);
            }

            return strBuilder.ToString();
        }

        public string GetInboundDataSourcesState()
        {
            // Inbound resources over total resources minus outbound agents: 7 connected inbound,
            // 10 total and 2 outbound give "7/8".
            return $"{this.ConnectedInboundResources}/{this.TotalResources - this.ConnectedOutboundAgents}";
        }

        public string GetOutboundDataSourcesState()
        {
            return $"{this.ConnectedOutboundAgents}";
        }

        /// <summary>
        /// Only raises ConnectedDataSourcesChanged synchronously on the caller's thread; no data is
        /// fetched.
        /// </summary>
        public void GetDataSourcesStateAsync()
        {
            this.FireConnectedDataSourcesChanged();
        }

        /// <summary>
        /// Same close-after-call handling as GetSharedCredentials, with exceptions propagating.
        /// </summary>
        public GetSharedCredentialsResponse GetMonitorSharedCredentials(GetSharedCredentialsRequest request)
        {
            GetSharedCredentialsResponse response = null;
            if (this.GetConnectedClient() != null)
            {
                try
                {
                    response = this._currentProxy.GetMonitorSharedCredentials(request);
                }
                finally
                {
                    if (this._currentProxy.InnerChannel.State == CommunicationState.Opened)
                    {
                        this._currentProxy.Close();
                    }
                }
            }
            return response;
        }

        public AutoRemediationResponse AutoRemediate(AutoRemediationRequest request)
        {
            if (this.GetConnectedClient() != null)
            {
                return this._currentProxy.AutoRemediate(request);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Calls through the returned proxy directly; otherwise it behaves like the other
        /// forwarding methods.
        /// </summary>
        public AssignedSourcesResponse GetAssignedSources(AssignedSourcesRequest request)
        {
            var proxy = this.GetConnectedClient();

            if (proxy == null)
            {
                return null;
            }

            return proxy.GetAssignedSources(request);
        }

        public OutboundDisconnectedSourcesResponse GetOutboundDisconnectedSources(OutboundDisconnectedSourcesRequest request)
        {
            var proxy = this.GetConnectedClient();

            if (proxy == null)
            {
                return null;
            }

            return proxy.GetOutboundDisconnectedSources(request);
        }

        /// <summary>
        /// Always returns a response object: an empty SimulateLoginResponse when there is no
        /// connection or when the call throws. The proxy is then closed as in GetSharedCredentials.
        /// </summary>
        public SimulateLoginResponse SimulateLogIn(SimulateLoginRequest request)
        {
            var response = new SimulateLoginResponse();
            if (this.GetConnectedClient() != null)
            {
                try
                {
                    response = this._currentProxy.SimulateLogIn(request);
                }
                catch
                {
                    // no need to report this, it is used only for testing verified monitor login and if it fails we will not allow the login
                }
                finally
                {
                    if (this._currentProxy.InnerChannel.State == CommunicationState.Opened)
                    {
                        this._currentProxy.Close();
                    }
                }
            }
            return response;
        }

        public int ConnectedDataSources
        {
            get
            {
                return this._ConnectedDataSources;
            }
            set
            {
                this._ConnectedDataSources = value;
            }
        }

        public int TotalDataSources
        {
            get
            {
                return this._TotalDataSources;
            }
            set
            {
                this._TotalDataSources = value;
            }
        }

        public bool IsCoordinator
        {
            get
            {
                return isCoordinator;
            }
            set
            {
                isCoordinator = value;
            }
        }

        public bool HasUploadDriverRole
        {
            get
            {
                return _hasUploadDriverRole;
            }
            set
            {
                _hasUploadDriverRole = value;
            }
        }

        public bool HasViewNodeRole
        {
            get
            {
                return _hasViewNodeRole;
            }
            set
            {
                _hasViewNodeRole = value;
            }
        }

        /// <summary>
        /// Rebuilds the client when it is missing or not ready, addressing
        /// "ServrFQDN:Port/MonitorStatusService" from ClientConfig, so it needs ClientConfig set
        /// and ignores ReplacePort. Returns the client's Proxy.
        /// </summary>
        public IMonitorStatusService MonitorStatusService
        {
            get
            {
                if ((this._monitorStatusServiceClient == null) || !this._monitorStatusServiceClient.IsReady)
                {
                    this._monitorStatusServiceClient = CalnoRix.Services.ServiceDirector.GetService<IServiceFactory>().CreateClient<IMonitorStatusService>(
                        this.ClientConfig.ServrFQDN + ":" + ClientConfig.Port + "/MonitorStatusService",
                        this._tokenClientSide);
                }
                return this._monitorStatusServiceClient.Proxy;
            }
        }

        /// <summary>
        /// Same rebuild rule as MonitorStatusService, for the DataNodeService path on the same host
        /// and port.
        /// </summary>
        public global::ZalriVio.ClusterMonitor.IDataNodeService DataNodeService
        {
            get
            {
                if ((this._dataNodeServiceClient == null) || !this._dataNodeServiceClient.IsReady)
                {
                    this._dataNodeServiceClient = CalnoRix.Services.ServiceDirector.GetService<IServiceFactory>().CreateClient<global::ZalriVio.ClusterMonitor.IDataNodeService>(
                        this.ClientConfig.ServrFQDN + ":" + this.ClientConfig.Port + "/DataNodeService",
                        this._tokenClientSide);
                }
                return this._dataNodeServiceClient.Proxy;
            }
        }

        public MonirtorErrorsInfo ErrorsBuffer
        {
            get
            {
                return this._errorsInfo;
            }
            set
            {
                this._errorsInfo = value;
            }
        }

        public long MonitorSharedConfigVersion
        {
            get
            {
                return this._monitorSharedConfigVersion;
            }
            set
            {
                this._monitorSharedConfigVersion = value;
            }
        }

        /// <summary>
        /// eRole.None gives an empty string. Otherwise the enum's ToString text is split on
        /// whitespace and rejoined with single spaces, so a combined flags value printing as "A, B"
        /// comes out unchanged with its commas. A value that no names cover prints as its number.
        /// </summary>
        private string GetRolesString(global::ZalriVio.ClusterMonitor.Shared.Interfaces.eRole role)
        {
            if (role == global::ZalriVio.ClusterMonitor.Shared.Interfaces.eRole.None)
            {
                return string.Empty;
            }

            // Split with no arguments splits on whitespace only, so the commas stay attached to
            // the names.
            var roleStrings = role.ToString().Split();
            var result = new StringBuilder();

            for (int i = 0; i < roleStrings.Length; i++)
            {
                result.Append($"{roleStrings[i]} ");
            }

            return result.ToString().Trim();
        }
    }
}
