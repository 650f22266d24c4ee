/*
 * Keeps a registry of agent connections keyed by connection id plus connection type, and drives
 * the lifecycle of the computer and extension information sources built on them. Connect creates
 * an inbound connection, or an outbound one only when an extension connection id is given, and
 * starts its initialization off the lock. Repeat calls for the same key get the pending creation
 * task back. Disconnect records one termination task per key, and a Connect that arrives while
 * that task runs waits for it and then retries. Every read and write of connectionIndex,
 * connectionRequests and disconnectTasks is done under syncRoot, so the lookup and the bookkeeping
 * that follows it happen as one step.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using log4net.Core;
using CalnoRix.ZalriVio.Client.AgentConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.OutboundExtensionConnection;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Utils.HelperClasses;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.Models;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterStatus;
using CalnoRix.ZalriVio.Client.Diagnostics;
using CalnoRix.ZalriVio.Client.Throttling.ConnectionsManagement;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Extensions.Async;
using CalnoRix.ZalriVio.GUIObjects;
using CalnoRix.ZalriVio.ITOperations;
using CalnoRix.ZalriVio.WebsocketCommands;
using CalnoRix.Threading;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using CalnoRix.ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.Utils.PartitionedThreading;
using CalnoRix.ZalriVio.Events;
using CalnoRix.ZalriVio.Tasks;
using ZalriVio.Client.Base.Extensions;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public partial class AgentConnectionProvider : IAgentConnectionProvider, IRepetitiveJob, IDisposable
    {
        /// <summary>
        /// Handed to every AgentConnection and LocalAgentConnection this provider constructs.
        /// </summary>
        private IEngineAgentConfigurationManager agentConfigurationManager;
        /// <summary>
        /// The constructor reads the user identity provider, restriction validator and permission
        /// evaluator from this factory, so those three come from it rather than from separate
        /// arguments.
        /// </summary>
        private IAgentChannelFactory channelFactory;
        private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.AgentsManagement.AgentConnectionProvider");
        /// <summary>
        /// Used when a connection with an empty id is disconnected, to record the caller's stack
        /// trace.
        /// </summary>
        public static readonly ILog DebugLog = LogManager.GetLogger("Debug.Connections");
        private IConnectionUserIdentityProvider userIdentityProvider;
        private IAgentConnectionRestrictionValidator restrictionValidator;
        private IConnectionPermissionEvaluator permissionEvaluator;
        /// <summary>
        /// Connect assigns this factory to each new builder's TaskFactory before the connection
        /// object is constructed from that builder.
        /// </summary>
        private IPartitionedTaskFactory<Guid> informationSourceTaskFactory;
        public IPartitionedTaskFactory<Guid> InformationSourceTaskFactory { get { return informationSourceTaskFactory; } }
        private IConnectionsMetricsLogger metricsLogger;
        public IConnectionsMetricsLogger MetricsLogger { get { return metricsLogger; } private set { metricsLogger = value; } }
        public IAgentsStateRepository AgentsStateRepository { get { return agentsStateRepository; } }
        public AgentEventLogSettingsModel AgentConfiguration { get { return agentEventLogSettings; } }
        private IExtensionConnectionProvider extensionProvider;
        /// <summary>
        /// The map of known connections by key. RegisterConnection writes to it, and
        /// TryGetConnection, Connect and Disconnect read it. Although the dictionary is concurrent,
        /// this class still reads it under syncRoot, so a lookup and the changes to
        /// connectionRequests or disconnectTasks that depend on it can't interleave with another
        /// caller.
        /// </summary>
        private ConcurrentDictionary<AgentConnectionKey, AgentConnection> connectionIndex = new ConcurrentDictionary<AgentConnectionKey, AgentConnection>();
        private ConcurrentDictionary<AgentConnectionKey, AgentConnection> pendingConnections = new ConcurrentDictionary<AgentConnectionKey, AgentConnection>();
        private Dictionary<AgentConnectionKey, AgentConnection> connectionsByKey = new Dictionary<AgentConnectionKey, AgentConnection>();
        private bool isConfigured = false;
        private CalnoRix.ZalriVio.paEncryptor encryptor;
        /// <summary>
        /// The creation task for each key that Connect has started. A second Connect for a key
        /// already in connectionIndex returns this same task instead of building another
        /// connection. It is a plain Dictionary, touched only inside lock(syncRoot).
        /// </summary>
        private Dictionary<AgentConnectionKey, ConnectionEntry> connectionRequests = new Dictionary<AgentConnectionKey, ConnectionEntry>();
        /// <summary>
        /// The running termination task for each key. Disconnect returns it to duplicate callers,
        /// and Connect waits on it before retrying. It is guarded by syncRoot like
        /// connectionRequests.
        /// </summary>
        private Dictionary<AgentConnectionKey, Task> disconnectTasks = new Dictionary<AgentConnectionKey, Task>();

        /// <summary>
        /// Allows at most MaxConcurrency (50) of its tasks to run at once. taskFactory schedules
        /// onto it and is used for the background EnableRemediationSessions call.
        /// </summary>
        LimitedConcurrencyLevelTaskScheduler taskScheduler;
        TaskFactory taskFactory;

        /// <summary>
        /// The initializer reads a const, so the initial count of 50 is fixed at compile time
        /// regardless of where MaxConcurrency is declared.
        /// </summary>
        private readonly SemaphoreSlim connectionSemaphore = new SemaphoreSlim(MaxConcurrency);
        /// <summary>
        /// The single lock for connectionIndex, connectionRequests and disconnectTasks.
        /// </summary>
        object syncRoot = new object();
        const int MaxConcurrency = 50;
        CancellationTokenSource connectCancellation;
        CancellationTokenSource shutdownCancellation;
        ITaskRunner channelTaskRunner;

        private LocalAgentConnection localAgentConnection;
        public LocalAgentConnection LocalConnection { get { return localAgentConnection; } private set { localAgentConnection = value; } }
        AgentConnectionClientCertificateProvider clientCertificateProvider;
        /// <summary>
        /// Reads from the certificate provider, whose Load runs in the constructor.
        /// </summary>
        public X509Certificate2 ClientCertificate { get { return clientCertificateProvider.ClientCertificate; } }
        public IAuthKeyPairProvider OrgKeyPairProvider { get { return clientCertificateProvider.OrgKeyPairProvider; } }
        public List<CalnoRix.ZalriVio.Communication.DataContracts.AuthorizedClaim> GenerateClaim(string claim, AgentChannelInfo agentInfo, string policy)
        {
            return clientCertificateProvider.GenerateClaims(claim, agentInfo, policy);
        }
        public bool IsActiveMode { get; set; }
        public int ActiveModeConcurrency { get; set; }
        public int ActiveModeInterval { get; set; }
        public int LinuxInterval { get; set; }
        public bool ProcessDisabled { get; set; }
        public double ActiveCollectionCycleInSec { get; set; }
        public event EventHandler<ConnectionMessageEventArgs> ConnectionMessageReceived;
        /// <summary>
        /// Forwards to versionStatsManager, which is assigned near the end of the constructor.
        /// </summary>
        public void UpdateAgentStatsFromInfo(AgentConnection connection, Version agentVersion, bool isOnConnect)
        {
            versionStatsManager.UpdateAgentStatsFromInfo(connection, agentVersion, isOnConnect);
        }
        /// <summary>
        /// Public entry point that returns the TerminateExtensionSource task unchanged.
        /// </summary>
        public Task TerminateExtensionInformationSource(ExtensionInformationSource informationSource)
        {
            return TerminateExtensionSource(informationSource);
        }
        private readonly IAgentDataZipUploadService agentDataZipUploadService;
        private readonly IComputerDeferredActionHandler deferredActionHandler;
        BranchMappingModel branchMappingModel;
        AgentEventLogSettingsModel agentEventLogSettings;
        /// <summary>
        /// Baseline that InitiateComputerInformationSource passes to the channel to decide whether
        /// the agent needs an app load-time monitoring config update.
        /// </summary>
        AppLoadTimeMonitoringConfig appLoadTimeMonitoringConfig = AppLoadTimeMonitoringConfig.Default;
        /// <summary>
        /// Baseline passed with appLoadTimeMonitoringConfig to ClientMetricsConfigUpdateRequired.
        /// </summary>
        ClientMetricsConfig clientMetricsConfig = ClientMetricsConfig.Default;
        bool isEnabled = false;
        int retryCount = 3;
        int connectionLimit;
        bool isOutboundEnabled = false;
        bool isDebugEnabled = false;
        /// <summary>
        /// Upper bound on how long InitiateComputerInformationSource waits for
        /// ConfigureChannelAsync. Since it is a double, fractional seconds are allowed. At 0,
        /// Task.Delay completes at once, so the race reports success only if configuration has
        /// already finished.
        /// </summary>
        double timeoutSeconds;
        readonly IAgentsStateRepository agentsStateRepository;
        private readonly IAgentConnectionsVersionStatsManager versionStatsManager;
        private readonly IClusterController clusterController;
        private readonly IAgentsOutboundConnectionInfoProvider outboundConnectionInfoProvider;
        private readonly IVerboseSettingsProvider verboseSettingsProvider;
        private EventHandler<ConnectionMessageEventArgs> connectionMessageHandler;
        private int maxPendingConnections;
        private const int LoadShedThreshold = 95;
        private EventHandler connectionStateChanged;

        readonly IMonitorClientsComponent monitorClientsComponent;

        /// <summary>
        /// Order matters here. The first LocalAgentConnection is built from the
        /// verboseSettingsProvider parameter. RecreateLocalConnection reads the field instead, so
        /// it has to run after the field is assigned.
        /// </summary>
        public AgentConnectionProvider(IAgentChannelFactory channelFactory, IExtensionConnectionProvider extensionProvider, IAuthKeyPairProvider authProvider, IPartitionedTaskFactory<Guid> informationSourceTaskFactory, IBranchMappingComponent branchMappingComponent, IEngineAgentConfigurationManager agentConfigurationManager, IVerboseSettingsProvider verboseSettingsProvider, IComputerDeferredActionHandler computerDeferredActionHandler, IConnectionsMetricsLogger connectionsMetricsLogger, IAgentsStateRepository agentsStateRepository, IClusterController clusterController, IAgentsOutboundConnectionInfoProvider agentsOutboundConnectionInfoProvider, IMonitorClientsComponent monitorClientsComponent)
        {
            this.agentConfigurationManager = agentConfigurationManager;
            this.channelFactory = channelFactory;
            // Rejects a null deferred-action handler at once, though without a parameter name.
            deferredActionHandler = computerDeferredActionHandler ?? throw new ArgumentNullException();
            // channelFactory is dereferenced here, so a null factory fails with
            // NullReferenceException before any other member is set.
            userIdentityProvider = channelFactory.UserIdentity;
            restrictionValidator = channelFactory.RestrictionValidator;
            permissionEvaluator = channelFactory.ConnectionPermissionsEvaluator;
            this.extensionProvider = extensionProvider;
            maxPendingConnections = 100;
            // One scheduler, capped at MaxConcurrency, backs taskFactory.
            taskScheduler = new LimitedConcurrencyLevelTaskScheduler(MaxConcurrency);
            taskFactory = new TaskFactory(taskScheduler);
            // Asks the shared CPUSetTaskFactory for a runner named "Channels".
            channelTaskRunner = CPUSetTaskFactory.Factory.GetTaskRunner("Channels", false);
            connectCancellation = new CancellationTokenSource();
            shutdownCancellation = new CancellationTokenSource();
            MetricsLogger = connectionsMetricsLogger;
            this.agentsStateRepository = agentsStateRepository ?? throw new ArgumentNullException(nameof(agentsStateRepository));
            agentDataZipUploadService = new AgentDataZipUploadService();
            // Captures the model reference once. Later reassignments of the component's
            // BranchMappingModel are not seen by this provider.
            branchMappingModel = branchMappingComponent.BranchMappingModel;
            agentEventLogSettings = AgentEventLogSettingsModel.DefaultModel;
            this.informationSourceTaskFactory = informationSourceTaskFactory;
            LocalConnection = new LocalAgentConnection(this, this.agentConfigurationManager, verboseSettingsProvider, agentDataZipUploadService);
            clientCertificateProvider = new AgentConnectionClientCertificateProvider(authProvider);
            // Loads certificates before anything can read ClientCertificate or OrgKeyPairProvider.
            LoadClientCertificates();
            this.verboseSettingsProvider = verboseSettingsProvider ?? throw new ArgumentNullException(nameof(verboseSettingsProvider));
            // Replaces the instance from the earlier step with one built entirely from fields, now
            // that verboseSettingsProvider is set.
            RecreateLocalConnection();
            // Created after LocalConnection, so versionStatsManager is still null while the local
            // connections are being constructed.
            versionStatsManager = new AgentConnectionsVersionStatsManager();
            this.clusterController = clusterController;
            outboundConnectionInfoProvider = agentsOutboundConnectionInfoProvider;
            this.monitorClientsComponent = monitorClientsComponent;
        }

        private void RecreateLocalConnection()
        {
            // Each call swaps in a fresh LocalAgentConnection, and the previous instance is no
            // longer referenced by LocalConnection.
            LocalConnection = new LocalAgentConnection(this, agentConfigurationManager, verboseSettingsProvider, agentDataZipUploadService);
        }

        private void LoadClientCertificates()
        {
            clientCertificateProvider.Load();
        }

        #region Connection Index members

        /// <summary>
        /// Looks up a connection by id and type. An id registered only as Inbound is not found when
        /// asked for as Outbound.
        /// </summary>
        public bool TryGetConnection(Guid connectionId, ConnectionType connectionType, out AgentConnection connection)
        {
            lock (syncRoot)
            {
                return connectionIndex.TryGetValue(new AgentConnectionKey(connectionId, connectionType), out connection);
            }
        }

        public Task<AgentConnection> Connect(AgentConnectionBuilder builder)
        {
            // Logs the caller's stack trace on every call, at debug level.
            log.Debug(string.Format("event_name=connectingToAgent dnsName={0} port={1} Stack trace: {2}", builder.DnsName, builder.Port, sxDebug.GetStackTrace()));

            Task<AgentConnection> connectionCreationTask = null;
            Task connectionTerminationTask = null;

            // The key pairs the id with the type, so one id can have separate inbound and outbound
            // entries.
            AgentConnectionKey newConnectionKey = new AgentConnectionKey(builder.ConnectionId, builder.ConnectionType);

            // Check whether or not this connection/channel already exists
            lock (syncRoot)
            {
                AgentConnection currentConnection;
                // First request for this key: build, register and start initializing a connection,
                // all under the lock.
                if (!connectionIndex.TryGetValue(newConnectionKey, out currentConnection))
                {
                    // Set before the AgentConnection constructor runs, so the connection is built
                    // with the shared partitioned factory.
                    builder.TaskFactory = informationSourceTaskFactory;

                    log.Debug(string.Format("event_name=StartConnecting connectionKey={0}", newConnectionKey));

                    var connectionType = builder.ConnectionType;
                    if (connectionType == ConnectionType.Inbound)
                    {
                        // The false argument marks this as a non-outbound connection. The outbound
                        // branch passes true.
                        currentConnection = new AgentConnection(builder, false, this, agentConfigurationManager, verboseSettingsProvider, agentDataZipUploadService);

                        // Registering before releasing the lock means a concurrent Connect for the
                        // same key finds the index entry and, after this call sets
                        // connectionRequests, receives the same task.
                        RegisterConnection(currentConnection);

                        // Only the task's creation happens under the lock.
                        // InitializeConnectionAsync runs on the thread pool after Connect returns.
                        connectionCreationTask = Task.Run(async () =>
                        {
                            return await InitializeConnectionAsync(currentConnection, builder.DnsName, null);
                        });
                    }

                    if (connectionType == ConnectionType.Outbound)
                    {
                        // An outbound connection is built only when an extension connection id is
                        // present. Otherwise currentConnection stays null and the throw below
                        // runs.
                        if (builder.AdditionalInfo.ExtensionConnectionId != null)
                        {
                            currentConnection = new AgentConnection(builder, true, this, agentConfigurationManager, verboseSettingsProvider, agentDataZipUploadService);
                            RegisterConnection(currentConnection);
                            connectionCreationTask = Task.Run(async () =>
                            {
                                return await InitializeConnectionAsync(currentConnection, builder.DnsName, builder.AdditionalInfo.ExtensionConnectionId);
                            });
                        }
                    }

                    // Reached with null for an outbound builder without an extension connection
                    // id, or for any type that is neither Inbound nor Outbound. Nothing has been
                    // registered in that case.
                    if (currentConnection == null)
                    {
                        throw new InvalidOperationException("Outbound connection possible only for extension");
                    }

                    // Add task to lists
                    connectionRequests[newConnectionKey] = new ConnectionEntry(connectionCreationTask, currentConnection);

                    return connectionCreationTask;
                }

                // The key is already indexed. The path taken depends on whether a disconnect for
                // it is in flight.
                log.Debug(string.Format("event_name=connectionIndexHasValue connectionKey={0}", newConnectionKey));

                if (!disconnectTasks.TryGetValue(newConnectionKey, out connectionTerminationTask))
                {
                    // The connection is still initializing or was created through Connect, so the
                    // caller gets the original creation task and shares its result.
                    if (connectionRequests.TryGetValue(newConnectionKey, out ConnectionEntry details))
                    {
                        return details.Task;
                    }

                    // The connection exists and we already created the session - just return it
                    return Task.Run(() => { return currentConnection; });
                }
            }

            // A disconnect is running for this key. The caller gets this promise, which is
            // completed by a retried Connect once the termination task finishes.
            var br = new TaskCompletionSource<AgentConnection>();

            Task.Run(async () =>
            {
                try
                {
                    await connectionTerminationTask;
                    // The retry repeats the whole lookup, so whether it builds a new connection or
                    // returns an existing one depends on what the index holds after the
                    // disconnect.
                    br.SetResult(await Connect(builder));
                }
                catch (Exception ex)
                {
                    // A failure in awaiting the disconnect, or in the retried Connect, is logged
                    // here.
                    log.Warn(string.Format("event_name=failedToAwaitConnectionTask reason=\"{0}\" stackTrace={1}", ex.Message, sxDebug.GetStackTrace()));
                }
            });

            return br.Task;
        }

        /// <summary>
        /// failedReason is always assigned. It stays empty unless the key is missing from
        /// connectionIndex.
        /// </summary>
        public Task Disconnect(Guid connectionId, ConnectionType connectionType, out string failedReason)
        {
            log.Info($"Disconnecting connection {connectionId} ...");

            // An empty id is logged as the local connection, together with the stack that
            // requested it.
            if (connectionId == Guid.Empty)
            {
                DebugLog.Info("Local connection is being diconnected " + Environment.NewLine + new StackTrace()?.ToString());
            }

            failedReason = string.Empty;

            Task connectionTerminationTask = null;

            lock (syncRoot)
            {
                var connectionKeyToRemove = new AgentConnectionKey(connectionId, connectionType);
                AgentConnection currentConnection;
                // Unknown key: a completed task and a reason string are returned, and nothing is
                // recorded.
                if (!connectionIndex.TryGetValue(connectionKeyToRemove, out currentConnection))
                {
                    connectionTerminationTask = Task.Delay(0);
                    failedReason = "An agent cannot be uninstalled while installation is in progress";
                    log.Warn($"Disconnect is skipped because connection {connectionId} is missing in connectionIndex");
                }
                else
                {
                    // A second Disconnect for the same key gets the existing task, so
                    // DisconnectInternal starts once per key while that entry exists.
                    if (disconnectTasks.TryGetValue(connectionKeyToRemove, out Task task))
                    {
                        return task;
                    }

                    // DisconnectInternal runs on the thread pool, outside the lock.
                    connectionTerminationTask = Task.Run(async () =>
                    {
                        await DisconnectInternal(currentConnection, connectionId);
                    });

                    // Recorded before the lock is released, so a Connect for this key that arrives
                    // later sees it and waits.
                    disconnectTasks[connectionKeyToRemove] = connectionTerminationTask;
                }
            }

            return connectionTerminationTask;
        }

        /// <summary>
        /// Builds an outbound connection without adding it to connectionIndex, unlike Connect.
        /// </summary>
        public Task<AgentConnection> CreateOutboundAgentConnection(AgentConnectionBuilder connectionBuilder, IAgentCallback agentCallback)
        {
            AgentConnection connection;

            log.Debug(string.Format("event_name=creatingOutboundAgent authKeyPairProvider={0}", connectionBuilder.AuthProvider));
            connection = new AgentConnection(connectionBuilder, true, this, agentConfigurationManager, verboseSettingsProvider, agentDataZipUploadService);

            return InitializeOutboundConnection(connection, agentCallback);
        }

        /// <summary>
        /// The returned task completes only from the background run below: with the connection on
        /// success, or with a FaultException on any failure.
        /// </summary>
        public Task<AgentConnection> InitializeOutboundConnection(AgentConnection connection, IAgentCallback agentCallback)
        {
            var tcs = new TaskCompletionSource<AgentConnection>();

            Task.Run(async () =>
            {
                OutboundAgentAPINET agentAPI = null;

                try
                {
                    // Created first and kept outside the try, so the catch can unregister it if a
                    // later step fails.
                    agentAPI = new OutboundAgentAPINET(connection, this.branchMappingModel, this.LocalConnection, this.verboseSettingsProvider, outboundConnectionInfoProvider);

                    var agentTcs = new TaskCompletionSource<IAgentChannel>();
                    // agentTcs goes to the connector, and the await below resumes only when that
                    // source is completed.
                    await OutboundAgentConnector.PrepareServerForIncomingOutboundAgent(this, connection, agentCallback, agentAPI, this.verboseSettingsProvider, this.clientCertificateProvider, agentTcs);


                    // Pause handling is initialized after server preparation and before the wait
                    // for the agent's channel.
                    connection.InitPauseFromDotNet();

                    await agentTcs.Task;

                    // The callback is attached to the API only once the channel task has
                    // completed.
                    agentAPI.SetAgentCallback(agentCallback);

                    tcs.SetResult(connection);
                }
                catch (Exception ex)
                {
                    // On failure: log, notify the computer through the callback, unregister the
                    // API, then fault the result. Each step has its own try, so a failure in one
                    // doesn't skip the rest.
                    log.Error($"event_name=reverseConnectionFailed eventData={agentCallback?.ToJsonString()} message=\"{ex.Message}\" stackTrace={ex.StackTrace}");

                    if (agentCallback != null)
                    {
                        try
                        {
                            agentCallback.notifyComputer();
                            log.Warn($"event_name=notifyComputer authKeyPairProvider={connection.AuthProvider} eventData={agentCallback?.ToJsonString()}");
                        }
                        catch (Exception ex_notify)
                        {
                            log.Error($"event_name=sendingNotifyComputerFailed eventData={agentCallback?.ToJsonString()} message=\"{ex_notify.Message}\" stackTrace={ex_notify.StackTrace}");
                        }
                    }

                    try
                    {
                        agentAPI?.Unregister();
                    }
                    catch (Exception ex2)
                    {
                        log.Warn($"event_name=failedToUnregisterAgentAPI eventData={agentCallback?.ToJsonString()} message=\"{ex2.Message}\"");
                    }

                    // Only the message is carried into the FaultException, so the original
                    // exception type and stack are not part of the faulted task.
                    tcs.SetException(new FaultException(ex.Message));
                }
            });

            return tcs.Task;
        }

        #endregion

        #region Agent methods

        /// <summary>
        /// Connects the channel, checks that the registered guest agent id matches this connection,
        /// and finishes connection setup.
        /// </summary>
        private async Task ConfigureChannelAsync(AgentConnection connection, IAgentChannel channel)
        {
            connection.Info("Connect");
            await channel.Connect(20);

            connection.Info("OnConnect");

            // A mismatched guest agent id on a non-outbound connection forces a channel
            // disconnect. Execution then continues to ConnectDone and OnConnect as usual.
            if (channel.GuestAgentRegistration.GuestAgentClientId != connection.Id && connection.ConnectionType != ConnectionType.Outbound)
            {
                connection.Info("Forcing agent disconnection");
                await channel.Disconnect();
            }

            // The cast picks the ConnectDone overload that takes a LocalAgentConnection.
            connection.ConnectDone((LocalAgentConnection)null);
            // Event handlers are attached before OnConnect runs.
            AssignConnectionEventHandlers(connection);

            connection.OnConnect();
        }

        /// <summary>
        /// Overwrites any entry with the same key. The metrics counter goes up on every call,
        /// including an overwrite. Connect calls this while holding syncRoot.
        /// </summary>
        private void RegisterConnection(AgentConnection currentConnection)
        {
            connectionIndex[currentConnection.ConnectionKey] = currentConnection;
            MetricsLogger.IncrementTotalConnections(currentConnection.IsOutboundConnectionForAgentSource);
        }

        private paUserInfo BuildUserInfo()
        {
            var userInfo = userIdentityProvider.GetUserInfo();
            userInfo.OperatorMachine = Environment.MachineName;
            // Runs after OperatorMachine is set, so it acts on the completed user info.
            userInfo.ProtectData();

            return userInfo;
        }

        #endregion

        #region Computer Information Sources

        /// <summary>
        /// Order of steps: agent permission check, deferred actions, channel creation, optional
        /// permission evaluation, user authorization, session check, then channel configuration
        /// raced against a timeout. Log level and remediation sessions are set up even if
        /// evaluation declines.
        /// </summary>
        public async Task InitiateComputerInformationSource(ZalriVioInformationSource informationSource)
        {
            AgentConnection connection = informationSource.Connection;
            connection.Info("Initiating computer information source " + informationSource.ConnectionKey);

            var connectToAgentPermissionValidation = restrictionValidator.ValidateConnectToAgentPermission();
            if (connectToAgentPermissionValidation.Failed)
            {
                // Validation failures surface as a plain Exception carrying the validator's
                // reason.
                throw new Exception(connectToAgentPermissionValidation.FailedReason);
            }

            connection.EnsureDeferredActionHandled(deferredActionHandler);

            var startTask = new TaskCompletionSource<bool>();

            // The channel completes startTask through this callback. TrySetResult keeps repeated
            // callbacks from throwing.
            var channel = connection.CreateChannel(() => startTask.TrySetResult(true));

            // Defaults to true when there is no evaluator. If the evaluator returns false or null,
            // the whole authorization and configuration block is skipped.
            bool? ready = true;

            if (permissionEvaluator != null)
            {
                ready = await permissionEvaluator.EvaluateConnectToAgentPermission(connection);
            }

            if (ready == true)
            {
                connection.Info("Checking authorization priviliges");

                var authorizeTask = channel.UserAuthorize(BuildUserInfo());

                // With ConfigureAwait(false), the rest of the method may resume on a thread-pool
                // thread.
                await authorizeTask.ConfigureAwait(false);

                connection.Info(string.Format("User privileges are: {0}", authorizeTask.Result.ToString()));
                // Privileges must be assigned before the session check below, which depends on
                // them.
                restrictionValidator.AssignUserPrivileges(authorizeTask.Result);

                var connectToAgentSessionValidation = restrictionValidator.ValidateConnectToAgentSessionPermission();
                if (connectToAgentSessionValidation.Failed)
                {
                    throw new Exception(connectToAgentSessionValidation.FailedReason);
                }
                connection.Info("Connecting");

                var task = ConfigureChannelAsync(connection, channel);

                // A race with the timeout. For example, with timeoutSeconds 30 and configuration
                // taking 45 seconds, Task.Delay wins and IsConnectionSucceeded is false, while
                // ConfigureChannelAsync keeps running because nothing cancels it.
                informationSource.IsConnectionSucceeded = await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(this.timeoutSeconds))) == task;
                if (informationSource.IsConnectionSucceeded)
                {
                    if (this.versionStatsManager != null && connection.AgentVersion != null)
                    {
                        versionStatsManager.ResetVersionCacheState();
                        versionStatsManager.UpdateVersionCache(connection.AgentVersion.ToString(), connection.DnsName, connection.Id.ToString());
                    }
                }

                connection.Info("Connected");
                // Waits with no timeout until the channel's start callback fires. This happens
                // even when the race above reported failure.
                if (await startTask.Task)
                {
                    var questionSetVersion = channel.LatestQuestionSetVersion;
                    agentsStateRepository.UpdateQuestionSetVersion(connection.Id, questionSetVersion);

                    // The null-conditional chain skips the latest-version update when the
                    // repository has no collective data yet.
                    if (agentsStateRepository?.CollectiveData?.Data != null)
                    {
                        versionStatsManager.UpdateLatestVersion(agentsStateRepository.CollectiveData.Data);
                    }
                }

                channel.LogEnabled = true;

                bool dataAssigned = channel.AppLoadTimeMonitoringConfigUpdateRequired(appLoadTimeMonitoringConfig);

                // The method call is the left operand of ||, so ClientMetricsConfigUpdateRequired
                // always runs even when the first check returned true.
                dataAssigned = channel.ClientMetricsConfigUpdateRequired(clientMetricsConfig, appLoadTimeMonitoringConfig) || dataAssigned;

                if (informationSource.IsConnectionSucceeded)
                {
                    // Remediation metadata is processed only when configuration beat the timeout.
                    clusterController?.ProcessRemediationMetadata(connection.Id, channel);
                }
            }

            // Runs on every path, including when permission evaluation declined.
            channel.SetClientLogLevel(LoggingLevel.Trace);

            // Not awaited. The method returns while EnableRemediationSessions runs on
            // taskScheduler, and any failure is only logged.
            taskFactory.StartNew(async () =>
            {
                try
                {
                    await channel.Connection.EnableRemediationSessions(false);
                }
                catch (Exception e)
                {
                    log.Warn(
                        $"EnableRemediationSessions filed. This can be happend when agent is old. agent.version {channel.Connection.Version} exception: {e}");
                }
            }, TaskCreationOptions.LongRunning);

            connection.Info("Initiated computer information source " + informationSource.ConnectionKey);

            return;
        }

        /// <summary>
        /// Clears any cached permission result for the connection before unregistering its channel.
        /// </summary>
        public void TerminateComputerInformationSource(ZalriVioInformationSource informationSource)
        {
            var connection = informationSource.Connection;

            if (permissionEvaluator != null)
            {
                permissionEvaluator.ClearConnectionCache(connection);
            }
            connection.Channel.UnRegister();
        }

        #endregion

        #region Extension information sources
        /// <summary>
        /// Throws synchronously when no extension provider exists, whereas
        /// ValidateExtensionConnectionSettings reports the same condition as a faulted task.
        /// Callers need to handle both styles.
        /// </summary>
        public Task ChangeExtensionSourceSettings(ExtensionInformationSource informationSource)
        {
            if (extensionProvider == null)
            {
                throw new InvalidOperationException("This configuation does not support connecting to extension sources.");
            }

            return extensionProvider.ChangeExtensionSourceSettings(informationSource);
        }

        public Task InitiateExtensionInformationSource(ExtensionInformationSource informationSource)
        {
            if (extensionProvider == null)
            {
                throw new InvalidOperationException("This configuation does not support connecting to extension sources.");
            }

            if (permissionEvaluator != null)
            {
                // Evaluated before the source is handed to the extension provider.
                permissionEvaluator.EvaluateConnectToExtentionPermission(informationSource);
            }

            return extensionProvider.InitiateExtensionInformationSource(informationSource);
        }

        /// <summary>
        /// Without an extension provider this returns an already-faulted task instead of throwing,
        /// so the error appears only when the task is awaited.
        /// </summary>
        public Task<ExtensionConnectionInfo> ValidateExtensionConnectionSettings(AgentConnection connection, VMConnectionSettings settings)
        {
            if (extensionProvider != null)
            {
                return extensionProvider.ValidateExtensionConnectionSettings(connection, settings);
            }

            var tcs = new TaskCompletionSource<ExtensionConnectionInfo>();
            tcs.TrySetException(new InvalidOperationException("This configuation does not support connecting to extension sources."));
            return tcs.Task;
        }
        #endregion

        /// <summary>
        /// A pending connection request: the task that creates the connection and the connection
        /// object it was started for.
        /// </summary>
        private class ConnectionEntry
        {
            /// <summary>
            /// Pairs the creation task with its connection, so Connect can return the task to later
            /// callers for the same key.
            /// </summary>
            public ConnectionEntry(Task<AgentConnection> task, AgentConnection connection)
            {
                Task = task;
                Connection = connection;
            }

            public Task<AgentConnection> Task { get; }

            public AgentConnection Connection { get; }
        }
    }
}
