/*
 * Serves as the server-side end of one agent connection and as the WCF callback target for that
 * agent's channel. It keeps the opened channel info, a keyed collection of information sources and
 * a dictionary of in-flight action contexts. The agent's own source is keyed by the connection Id
 * and extension sources by their instance ids. Incoming callbacks (server messages, snapshots,
 * event batches, action statuses) are routed by id to the matching source or action context, and
 * failures go through HandleConnectionError, which moves the status to Closing, faults every
 * source and asks the provider to disconnect. OpenChannel must run before RegisterAsync and before
 * sources can be created, and CloseAsync then Dispose end the lifecycle.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    #region Usings
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using global::ZalriVio.Common.Enums;
    using global::FolderTreeSync;
    using CalnoRix.ZalriVio.AgentConfiguration;
    using CalnoRix.ZalriVio.AgentsManagement;
    using CalnoRix.ZalriVio.Client.AgentConfiguration;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
    using CalnoRix.ZalriVio.Client.ScriptBasedActions.Fields;
    using CalnoRix.ZalriVio.Client.ScriptBasedActions.Formatting;
    using CalnoRix.ZalriVio.Common;
    using CalnoRix.ZalriVio.Communication.Data;
    using CalnoRix.ZalriVio.Communication.DataContracts;
    using CalnoRix.ZalriVio.Hypervisors;
    using CalnoRix.ZalriVio.Instructions;
    using CalnoRix.ZalriVio.Stats;
    using CalnoRix.ZalriVio.WCF;
    using CalnoRix.Security;
    using CalnoRix.Services;

    using CalnoRix.ZalriVio.Store.Domain;
    using CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure;

using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation;

    #endregion usings

    /// <summary>
    /// ConcurrencyMode.Multiple without a synchronization context lets WCF run these callbacks
    /// concurrently on pool threads, which is why the shared state below is guarded by locks; the
    /// raised MaxItemsInObjectGraph lets large snapshots deserialize.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = int.MaxValue)]
    public class AgentConnection : IpaClientCallBack
    {
        #region Members
        /// <summary>
        /// Shared by every connection instance; connection errors, debug traces and registration
        /// failures are written here.
        /// </summary>
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.AgentsManagement.AgentConnection");
        /// <summary>
        /// Separate logger for the action lifecycle (invoke errors, status, message and completion
        /// entries).
        /// </summary>
        private static readonly log4net.ILog _actionLog = log4net.LogManager.GetLogger("ActionsLogger");

        /// <summary>
        /// Guards Status transitions, the _sources collection and ConnectionOptions; Monitor locks
        /// are reentrant, so methods holding it may call others that take it again on the same
        /// thread.
        /// </summary>
        private readonly object _stateSyncObject = new object();
        /// <summary>
        /// Entries are added under context.Id and looked up and removed by action.ActionId; access
        /// is serialized by locking the dictionary itself, not _stateSyncObject.
        /// </summary>
        private readonly Dictionary<string, ActionInvocationContext> _actionInvocations = new Dictionary<string, ActionInvocationContext>();

        /// <summary>
        /// One slot only: CollectEventsAsync waits with a zero timeout, so a collect that starts
        /// while another is running returns at once instead of queueing.
        /// </summary>
        private readonly SemaphoreSlim _activeCollectSemaphor = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Assigned by OpenChannel and set back to null by Dispose; Channel, Encryptor, AgentInfo
        /// and UserInfo return null while it is null.
        /// </summary>
        private AgentChannelInfo _serverChannel;

        /// <summary>
        /// Holds the agent source (key = Id) and extension sources (key = instance id Guid); all
        /// reads and writes in this class happen under _stateSyncObject except
        /// HasActiveExtensionInformationSources, whose caller holds it.
        /// </summary>
        private readonly InformationSourcesCollection _sources;

        /// <summary>
        /// Counts non-active-mode collect failures: the first is tolerated, and any later one seen
        /// while the count is above zero closes the connection.
        /// </summary>
        private int _communicationErrors;

        /// <summary>
        /// Stamped with local time whenever a snapshot or event batch arrives; DateTime.MinValue
        /// means nothing has arrived yet.
        /// </summary>
        private DateTime _lastInformationUpdateTimestamp = DateTime.MinValue;

        /// <summary>
        /// When this is null, EnqueueAction skips the queue and runs work directly with Task.Run.
        /// </summary>
        private Throttling.IPartitionedTaskFactory<Guid> _taskFactory;           // Shared resources
        /// <summary>
        /// Rebuilt from _taskFactory by UpdateConnection, so each connection gets its own queue on
        /// top of the shared factory.
        /// </summary>
        private Throttling.IPartitionQueue _queue;   // Queue unique per connection

        /// <summary>
        /// Decides per connection Id whether new sources are the recording variants and supplies
        /// the folder name they record into.
        /// </summary>
        private readonly IVerboseSettingsProvider _verboseSettingsProvider;

        /// <summary>
        /// Used fire-and-forget by UploadAgentDataRequest; checked for null in the constructor.
        /// </summary>
        private readonly IAgentDataZipUploadService _agentDataZipUploadService;

        #region Connection State Properties
        private Guid _id;
        private Guid _agentRuntimeId;
        private string _dnsName;
        private string _domainDnsName;
        private string _netBios;
        private bool _installMode;
        private int _port;
        private Version _agentVersion;
        /// <summary>
        /// Set from the builder first and overwritten with the channel's value in OpenChannel.
        /// </summary>
        private FrameworkVersion _knownFrameworkVersion;
        private IAgentConnectionProvider _connectionProvider;

        /// <summary>
        /// Supplies the configuration latest-update value for event collection and the update list
        /// for PullAgentConfigurations.
        /// </summary>
        protected IEngineAgentConfigurationManager ConfigurationManager { get; set; }

        private IAgentDeploymentProvider _deploymentProvider;
        private TimeSpan _timeskew = TimeSpan.Zero;
        /// <summary>
        /// Assigned through the Status property so that each change is also reported to the agent
        /// state repository.
        /// </summary>
        private AgentConnectionStatus _connectionStatus;
        private AgentConnectionOptions _connectionOptions = new AgentConnectionOptions();
        private bool _processOnDemand;
        private OpenChannelOptions _openOptions;
        private bool _extensionVerbose;
        private string _folderId;
        private ConnectionType _connectionType;
        private bool _skipStateReporting;
        private bool _isEnabledSticky = false;
        public bool IsReported = false;

        /// <summary>
        /// Switched on by HandleConnectionError on every call, including calls that pass a caller
        /// name; nothing in this class switches it back off.
        /// </summary>
        public bool IsStickinessEnabled
        {
            get { return _isEnabledSticky; }
            private set { _isEnabledSticky = value; }
        }

        #endregion

        /// <summary>
        /// Recorded by ReportOpenedMetrics so that ReportClosedMetrics can decrement exactly the
        /// distribution buckets that were incremented, and set back to null afterwards.
        /// </summary>
        private int? _fxVersion;
        private int? _coreVersion;
        #endregion members
        
        /// <summary>
        /// The order of steps matters: _sources is created first because it receives this instance,
        /// Id is set before UpdateConnection, and IsOutboundConnectionForAgentSource is computed
        /// only after UpdateConnection has copied ConnectionType. Null verbose settings or upload
        /// service throw ArgumentNullException; the builder, provider and configuration manager are
        /// not checked here.
        /// </summary>
        public AgentConnection
        (
            AgentConnectionBuilder builder,
            bool outboundExtensionConnection,
            IAgentConnectionProvider connectionProvider,
            IEngineAgentConfigurationManager configurationManager,     
            IVerboseSettingsProvider verboseSettingsProvider,
            IAgentDataZipUploadService agentDataZipUploadService
        )
        {
            _sources = new InformationSourcesCollection(this);
            ConfigurationManager = configurationManager;

            Timeskew = TimeSpan.Zero;
            Id = builder.ConnectionId;
            ConnectionProvider = connectionProvider;
            _verboseSettingsProvider = verboseSettingsProvider ?? throw new ArgumentNullException("verboseSettingsProvider");
            _agentDataZipUploadService = agentDataZipUploadService ?? throw new ArgumentNullException(nameof(agentDataZipUploadService));
            UpdateConnection(builder);
            // True only when the builder's type is Outbound and this is not an outbound extension
            // connection; for example, Outbound with outboundExtensionConnection false gives true,
            // while Outbound with true, or any inbound type, gives false.
            IsOutboundConnectionForAgentSource = !outboundExtensionConnection && ConnectionType == ConnectionType.Outbound;
            ConnectionOptions = new AgentConnectionOptions();
        }

        /// <summary>
        /// Copies the builder's identity and transport values. It also creates fresh
        /// OpenChannelOptions and a fresh partition queue on every call, so any earlier queue
        /// instance is replaced.
        /// </summary>
        private void UpdateConnection(AgentConnectionBuilder builder)
        {
            DnsName = builder.DnsName;
            NetBios = builder.NetBios;
            InstallMode = builder.InstallMode;
            KnownFrameworkVersion = builder.KnownFrameworkVersion;
            DomainDnsName = builder.DomainDnsName;
            Port = builder.Port;
            DeploymentProvider = builder.DeploymentProvider;
            _taskFactory = builder.TaskFactory; // We dont check nulls here.
            OpenOptions = new OpenChannelOptions();
            // The queue is created even when the factory is null; EnqueueAction checks the factory
            // and bypasses the queue in that case.
            _queue = new Throttling.PartitionQueue<Guid>(_taskFactory);
            FolderId = builder.FolderId;
            ConnectionType = builder.ConnectionType;
            SkipStateReporting = builder.SkipStateReporting;
        }

        public Guid Id
        {
            get { return _id; }
            private set { _id = value; }
        }

        /// <summary>
        /// This property is meant to resolve the identity of the agent for components in PA that use a few types of connection pools.
        /// In any case, do not use this as the main connection identifier, use <see cref="Id"/> for that.
        /// </summary>
        public Guid AgentRuntimeId
        {
            get { return _agentRuntimeId; }
            // Filled from the channel's AgentInfo.AgentID when OpenChannel runs.
            internal set { _agentRuntimeId = value; }
        }

        public string DnsName
        {
            get { return _dnsName; }
            private set { _dnsName = value; }
        }

        public string DomainDnsName
        {
            get { return _domainDnsName; }
            private set { _domainDnsName = value; }
        }

        public string NetBios
        {
            get { return _netBios; }
            private set { _netBios = value; }
        }

        public bool InstallMode
        {
            get { return _installMode; }
            private set { _installMode = value; }
        }

        public int Port
        {
            get { return _port; }
            private set { _port = value; }
        }

        /// <summary>
        /// Get-only auto property, so it can be assigned only in the constructor.
        /// </summary>
        public bool IsOutboundConnectionForAgentSource
        {
            get;
        }

        /// <summary>
        /// Publicly settable; read by IsInstructionSupported, by the configuration lookup in
        /// CollectEventsAsync and by the stats update in the metrics helpers.
        /// </summary>
        public Version AgentVersion
        {
            get { return _agentVersion; }
            set { _agentVersion = value; }
        }


        public FrameworkVersion KnownFrameworkVersion
        {
            get { return _knownFrameworkVersion; }
            private set { _knownFrameworkVersion = value; }
        }

        public IAgentConnectionProvider ConnectionProvider
        {
            get { return _connectionProvider; }
            private set { _connectionProvider = value; }
        }

        public IAgentDeploymentProvider DeploymentProvider
        {
            get { return _deploymentProvider; }
            private set { _deploymentProvider = value; }
        }

        /// <summary>
        /// Stored only; no logic in this class reads it.
        /// </summary>
        public TimeSpan Timeskew
        {
            get { return _timeskew; }
            set { _timeskew = value; }
        }

        /// <summary>
        /// Closing does not count as opened, so creating a source fails once closing has started
        /// even though KeepAlive still probes the channel.
        /// </summary>
        public bool IsOpened
        {
            get { return Status == AgentConnectionStatus.Opened; }
        }

        /// <summary>
        /// The setter takes no lock and reports on every assignment, even when the value is
        /// unchanged; most callers in this class assign it while holding _stateSyncObject.
        /// Reporting is skipped when SkipStateReporting is set.
        /// </summary>
        public AgentConnectionStatus Status
        {
            get { return _connectionStatus; }
            set
            {
                _connectionStatus = value;
                ReportAgentState(AgentConnectionStatusMapping.ToAgentState(value));
            }
        }

        /// <summary>
        /// This and the following channel-backed members read _serverChannel, so they are only
        /// meaningful between OpenChannel and Dispose.
        /// </summary>
        public IAgentChannel Channel
        {
            get
            {
                return _serverChannel == null ? null : _serverChannel.Channel;
            }
        }

        public IEncryptInstructions Encryptor
        {
            get
            {
                return _serverChannel == null ? null : _serverChannel.Encryptor;
            }
        }

        public cuAgentInfo AgentInfo
        {
            get { return _serverChannel == null ? null : _serverChannel.AgentInfo; }
        }

        public paUserInfo UserInfo
        {
            get { return _serverChannel == null ? null : _serverChannel.UserInfo; }
        }

        /// <summary>
        /// False until OpenChannel has run; the value itself is written by RegisterAsync after a
        /// successful registration.
        /// </summary>
        public bool IsLocalAdmin
        {
            get { return _serverChannel != null && _serverChannel.IsLocalAdmin; }
        }

        /// <summary>
        /// Replaced by RegisterAsync and ApplyCurrentOptions; read when deciding whether to collect
        /// events and whether to strip process data.
        /// </summary>
        public AgentConnectionOptions ConnectionOptions
        {
            get { return _connectionOptions; }
            protected set { _connectionOptions = value; }
        }

        public DateTime LastUpdateTime
        {
            get { return _lastInformationUpdateTimestamp; }
        }

        /// <summary>
        /// Example: last data at 10:00:00 and now 10:00:30 gives 30 seconds; both sides use local
        /// time, and before any data arrives the result is zero rather than the time since
        /// DateTime.MinValue.
        /// </summary>
        public TimeSpan InformationIdleTime
        {
            get
            {
                if (_lastInformationUpdateTimestamp != DateTime.MinValue)
                    return DateTime.Now.Subtract(_lastInformationUpdateTimestamp);
                else
                    return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Changed only through SetPoDOptions; when true it overrides a provider-level
        /// ProcessDisabled in GetCurrentOptions.
        /// </summary>
        public bool ProcessOnDemand
        {
            get { return _processOnDemand; }
            private set { _processOnDemand = value; }
        }

        public OpenChannelOptions OpenOptions
        {
            get { return _openOptions; }
            private set { _openOptions = value; }
        }

        public bool ExtensionVerbose
        {
            get { return _extensionVerbose; }
            set { _extensionVerbose = value; }
        }

        /// <summary>
        /// Gets the id of the client folder of this connection.
        /// </summary>
        public string FolderId
        {
            get { return _folderId; }
            protected set { _folderId = value; }
        }

        /// <summary>
        /// Connection type identify whether the connection is created by server or client side.
        /// </summary>
        public ConnectionType ConnectionType
        {
            get { return _connectionType; }
            protected set { _connectionType = value; }
        }

        public bool SkipStateReporting
        {
            get { return _skipStateReporting; }
            protected set { _skipStateReporting = value; }
        }

        /// <summary>
        /// Pairs Id with ConnectionType; a new key object is built on every read.
        /// </summary>
        public AgentConnectionKey ConnectionKey =>
            new AgentConnectionKey(Id, ConnectionType);

        #region STA
        /// <summary>
        /// Handles a pushed server message; unlike QueryCallback, nothing is returned to the agent.
        /// </summary>
        void IpaClientCallBack.RecieveServerMessage(paServerMessage ServerMessage)
        {
            ConnectionMessageEventArgs MessageArgs = ProcessAgentMessage(ServerMessage);
        }

        /// <summary>
        /// Returns the message after local handling, which for codes 101, 601, 701, 519, 801 and
        /// 901 may carry a connection object attached during the switch below.
        /// </summary>
        paServerMessage IpaClientCallBack.QueryCallback(paServerMessage message)
        {
            return ProcessAgentMessage(message).Message;
        }

        /// <summary>
        /// The provider processes the message before the code-specific handling here, and the
        /// switch then reads the code from messageArgs.Message; codes not listed pass through
        /// unchanged. The same path is used for the synthetic 504 posted by OnChannelAborted.
        /// </summary>
        protected ConnectionMessageEventArgs ProcessAgentMessage(paServerMessage message)
        {
            // The connection id string is parsed with new Guid, so it must be in a Guid format,
            // and AgentInfo must exist, which requires an opened channel.
            if (message.ConnectionId != null)
            {
                AgentInfo.ClientID = new Guid(message.ConnectionId);
            }
            ConnectionMessageEventArgs messageArgs = new ConnectionMessageEventArgs(this, message);
            ConnectionProvider.ProcessAgentMessage(messageArgs);

            switch (messageArgs.Message.Code)
            {
                // Negative code: only the single source named by the message's ConnectionId is
                // faulted, while the connection itself stays up, unlike the 504 case below.
                case -504:
                    {
                        ZalriVioInformationSource source;
                        if (TryGetInformationSource(messageArgs.Message.ConnectionId, out source))
                        {
                            source.FaultSource(new ConnectionDisruptedException(messageArgs.Message.Message, messageArgs.Message.Code), null);
                        }
                        break;
                    }

                // These codes are treated as a connection-wide disruption: HandleConnectionError
                // faults every source and disconnects. When OnChannelAborted has already handled
                // the error, the status is Closing and the second call returns early.
                case 501:
                case 502:
                case 503:
                case 504:
                case 517:
                    {
                        HandleConnectionError(new ConnectionDisruptedException(messageArgs.Message.Message, messageArgs.Message.Code));
                        break;
                    }

                // Settings-change codes carry VMConnectionSettings; only extension sources receive
                // the dispatch, and the metadata is attached to the message even when no source
                // matches, so QueryCallback still returns it.
                case 101:
                case 601:
                case 701:
                    {
                        var metadata = message.GetResponseObject<VMConnectionSettings>();
                        ZalriVioInformationSource source;
                        if (TryGetInformationSource(metadata.ConnectionId, out source))
                        {
                            ExtensionInformationSource informationSource = source as ExtensionInformationSource;
                            if (informationSource != null)
                            {
                                informationSource.DispatchSettingsChanged(metadata);
                            }
                        }

                        message.SetConnectionObject(metadata);
                        break;
                    }

                // Source-faulted notification; the payload's SourceId picks the extension source
                // in NotifySourceFaulted.
                case 518:
                    {
                        var args = messageArgs.Message.GetResponseObject<SourceFaultedEventArgs>();
                        NotifySourceFaulted(args);
                        break;
                    }
                // Same as 518 except the error code is forced to 523 before dispatch, so the
                // receiving source sees this code whatever the payload held.
                case 523:
                    {
                        var args = messageArgs.Message.GetResponseObject<SourceFaultedEventArgs>();
                        args.ErrorCode = 523;
                        NotifySourceFaulted(args);
                        break;
                    }
                // Password-needed notification for an extension source; the metadata is attached
                // to the message as in the settings case.
                case 519:
                    {
                        var metadata = message.GetResponseObject<VMConnectionSettings>();
                        ZalriVioInformationSource source;
                        if (TryGetInformationSource(metadata.ConnectionId, out source))
                        {
                            ExtensionInformationSource informationSource = source as ExtensionInformationSource;
                            if (informationSource != null)
                            {
                                informationSource.DispatchPasswordNeeded(metadata);
                            }
                        }

                        message.SetConnectionObject(metadata);
                        break;
                    }

                // The installation status carries its settings as a base type and is cast to
                // VMConnectionSettings to find the source; a null payload leaves the message
                // unchanged.
                case 801:
                    {
                        var starter = message.GetResponseObject<LinuxDC.LinuxInstallationStatus>();
                        if (starter != null)
                        {
                            ZalriVioInformationSource source;
                            if (TryGetInformationSource(((VMConnectionSettings)starter.ConnectionSettings).ConnectionId, out source))
                            {
                                ExtensionInformationSource informationSource = source as ExtensionInformationSource;
                                if(informationSource != null)
                                {
                                    informationSource.DispatchLinuxInstallStatus(starter);
                                }
                            }
                            message.SetConnectionObject(starter);
                        }
                    }
                    break;
                // Errors are forwarded only to extension sources; a null payload leaves the
                // message unchanged.
                case 901:
                    {
                        var vsanError = message.GetResponseObject<VsanErrorStatus>();
                        if (vsanError != null)
                        {
                            ZalriVioInformationSource source;
                            if (TryGetInformationSource(vsanError.ConnectionSettings.ConnectionId, out source))
                            {
                                ExtensionInformationSource informationSource = source as ExtensionInformationSource;
                                if (informationSource != null)
                                {
                                    informationSource.NotifyOnVsanError(vsanError);
                                }
                            }
                            message.SetConnectionObject(vsanError);
                        }
                    }
                    break;
            }

            return messageArgs;
        }

        /// <summary>
        /// Stamps the status with the current UTC time before handing it to the registered action
        /// context.
        /// </summary>
        void IpaClientCallBack.ReciveActionStatus(paAction ActionStatus)
        {
            this.OnActionStatus(ActionStatus, DateTime.UtcNow);
        }

        void IpaClientCallBack.ReciveActionMessage(paAction ActionStatus)
        {
            this.OnActionMessage(ActionStatus);
        }

        /// <summary>
        /// The snapshot must be prepared after deserialization before any source accepts it; this
        /// synchronous path starts receiving with Channel.StartRecieving.
        /// </summary>
        void IpaClientCallBack.GetComputerSnapshot(ComputerSnapshot snapshot)
        {
            snapshot.PrepareSnapshotAfterDeserializations();
            this.ProcessRecordsSnapshot(snapshot);
        }

        /// <summary>
        /// Async counterpart for callers outside the WCF callback; it uses StartReceivingAsync for
        /// the agent's own snapshot.
        /// </summary>
        public async Task GetComputerSnapshotAsync(ComputerSnapshot snapshot)
        {
            snapshot.PrepareSnapshotAfterDeserializations();
            await this.ProcessRecordsSnapshotAsync(snapshot);
        }

        /// <summary>
        /// Events are prepared after deserialization first, then routed by
        /// ProcessInformationEvents.
        /// </summary>
        void IpaClientCallBack.GetRecordsEvents(RecordEventCollection eventCollection)
        {
            eventCollection.PrepareEventsAfterDeserializations();
            this.ProcessInformationEvents(eventCollection);
        }

        /// <summary>
        /// Returns true whenever the callback object can be reached, which is all the agent needs
        /// to confirm the channel is alive.
        /// </summary>
        bool IpaClientCallBack.IsAlive()
        {
            return true;
        }

        #region Log Level Remediation

        /// <summary>
        /// Only a monitor-mode engine accepts the request. The upload runs on the thread pool
        /// without being awaited, so Success = true means the request was started, not finished,
        /// and upload failures are not reflected in this response.
        /// </summary>
        UploadAgentDataResponse IpaClientCallBack.UploadAgentDataRequest(UploadAgentDataMessage request)
        {
            if (!ServiceDirector.GetService<paConsoleEngine>().IsMonitor)
            {
                return new UploadAgentDataResponse { Success = false };
            }

            log.Info($"UploadAgentDataRequest invoked. requestId={request?.RequestId}");

            _ = Task.Run(() => _agentDataZipUploadService.UploadAgentDataAsync(request, CancellationToken.None));

            return new UploadAgentDataResponse { Success = true };
        }

        /// <summary>
        /// Accepted only by a monitor-mode engine. Builds five fixed metrics and appends Metadata
        /// entries after them, with null values becoming empty strings; for example, ProcessId 1234
        /// becomes "1234" and the timestamp uses the round-trip "O" format. The module defaults to
        /// "health". Returns Success = false with a message when no stats controller exists or
        /// reporting throws.
        /// </summary>
        TelemetryReportResponse IpaClientCallBack.SubmitTelemetryReport(TelemetryReport report)
        {
            if (!ServiceDirector.GetService<paConsoleEngine>().IsMonitor)
            {
                return new TelemetryReportResponse { Success = false };
            }

            var statsController = StatsController.GetController();
            if (statsController != null)
            {
                try
                {
                    var metrics = new List<Tuple<string, object>>
                    {
                        Tuple.Create("agentMachine", (object)report.MachineName),
                        Tuple.Create("agentProcessId", (object)report.ProcessId.ToString()),
                        Tuple.Create("exceptionType", (object)(report.ExceptionType ?? "Unknown")),
                        Tuple.Create("eventTimestamp", (object)report.Timestamp.ToString("O")),
                        Tuple.Create("StackTrace", (object)(report.StackTrace ?? string.Empty))
                    };

                    if (report.Metadata != null)
                    {
                        foreach (var kvp in report.Metadata)
                        {
                            metrics.Add(Tuple.Create(kvp.Key, (object)(kvp.Value ?? string.Empty)));
                        }
                    }

                    statsController.ReportEvent(
                        "AgentCrash",
                        report.Module ?? "health",
                        report.ExceptionMessage,
                        metrics.ToArray()
                    );

                    return new TelemetryReportResponse { Success = true };
                }
                catch (Exception ex)
                {
                    log.Error("Failed to report agent telemetry " + report.ReportId, ex);
                    return new TelemetryReportResponse { Success = false, ErrorMessage = ex.Message };
                }
            }
            else
            {
                return new TelemetryReportResponse { Success = false, ErrorMessage = "StatsController not available" };
            }
        }
        #endregion


        /// <summary>
        /// Any exception is logged and an empty list is returned, so the agent sees no updates
        /// instead of a fault; results are scoped by this connection's FolderId.
        /// </summary>
        List<AgentConfigurationUpdateModule> IpaClientCallBack.PullAgentConfigurations(AgentConfigurationLatestUpdateModule agentConfigurationLatestUpdateModule)
        {
            List<AgentConfigurationUpdateModule> agentUpdates = new List<AgentConfigurationUpdateModule>();
            try
            {
                agentUpdates = ConfigurationManager.GetLatestConfiguration(FolderId, agentConfigurationLatestUpdateModule);
            }
            catch(Exception ex)
            {
                log.Error(ex);
            }
            
            return agentUpdates;
        }

        #endregion

        /// <summary>
        /// Picks the recording variant when the agent is verbose for this Id and attaches an action
        /// that sets record.LastUpdateTimestamp to now. The source is built before the lock, then
        /// added only if the connection is opened and no source with the same SourceId exists;
        /// otherwise the call throws and the built source is discarded.
        /// </summary>
        private AgentInformationSource CreateAgentInformationSource(paMachineRecord record)
        {
            AgentInformationSource createdSource;
            if (_verboseSettingsProvider.AgentIsVerbose(Id))
            {
                createdSource = new RecordingAgentInformationSource(this, _verboseSettingsProvider.FolderName, record.IsReconnectEstablished);
            }
            else
            {
                createdSource = new AgentInformationSource(this, record.IsReconnectEstablished);
            }
            ZalriVioInformationSource source = createdSource.WithPostDataUpdateAction(() => record.LastUpdateTimestamp = DateTime.Now);

            lock (_stateSyncObject)
            {
                if (!IsOpened)
                {
                    throw new Outbound.Exceptions.OutboundDataCollectorIsNotConnectedException("Could not create information source, the connection is not opened.");
                }
                if (_sources.ContainsKey(createdSource.SourceId))
                {
                    throw new InvalidOperationException("The connection already holds agent information source.");
                }
                _sources.Add(createdSource);
            }
            return createdSource;
        }

        /// <summary>
        /// Same pattern as the agent source, keyed by the extension's SourceId; connectionSchema
        /// defaults to -1 and is passed through unchanged to the source.
        /// </summary>
        public ExtensionInformationSource CreateExtensionInformationSource(VMConnectionSettings connSpec, Action postDataUpdateAction, int connectionSchema = -1)
        {
            ExtensionInformationSource extensionInformationSource = null;
            if (_verboseSettingsProvider.ExtensionIsVerbose(Id))
            {
                extensionInformationSource = new RecordingExtensionInformationSource(this, connSpec, _verboseSettingsProvider.FolderName, connectionSchema);
            }
            else
            {
                extensionInformationSource = new ExtensionInformationSource(this, connSpec, connectionSchema);
            }
            ZalriVioInformationSource source = extensionInformationSource.WithPostDataUpdateAction(postDataUpdateAction);

            lock (_stateSyncObject)
            {
                if (!IsOpened)
                {
                    throw new Outbound.Exceptions.OutboundDataCollectorIsNotConnectedException("Could not create information source, the connection is not opened.");
                }
                if (_sources.ContainsKey(extensionInformationSource.SourceId))
                {
                    throw new InvalidOperationException("The connection already holds extension information source.");
                }
                _sources.Add(extensionInformationSource);
            }
            return extensionInformationSource;
        }

        /// <summary>
        /// The existence check and the creation happen under one lock; the nested lock in
        /// CreateAgentInformationSource is reentrant, so no other thread can add the agent source
        /// in between. Returns false when it already exists, but still throws when the connection
        /// is not opened.
        /// </summary>
        public bool TryCreateNewAgentSource(paMachineRecord computer, out AgentInformationSource source)
        {
            lock (_stateSyncObject)
            {
                if (_sources.ContainsKey(Id))
                {
                    source = null;
                    return false;
                }

                source = CreateAgentInformationSource(computer);
                return true;
            }
        }

        /// <summary>
        /// Asks the connection provider to disconnect this connection.
        /// </summary>
        public void Disconnect()
        {
            string error;
            // Asks the provider to disconnect by Id and ConnectionType; the result and error text
            // are not acted on by this method.
            var disconnect = ConnectionProvider.Disconnect(Id, ConnectionType, out error);
        }

        /// <summary>
        /// Writes the message to the connection log at info level.
        /// </summary>
        public void Info(string message)
        {
            log.Info(message);
        }
        #region IDisposable Members

        /// <summary>
        /// Status is set to Closed first, which is reported, then the abort handler is detached so
        /// channel unavailability no longer reaches this instance. A failing channel Dispose goes
        /// to HandleConnectionError, which only logs because the status is already Closed.
        /// Disposing the semaphore afterwards is why CollectEventsAsync tolerates
        /// ObjectDisposedException on release.
        /// </summary>
        public void Dispose()
        {
            this.Status = AgentConnectionStatus.Closed;
            IAgentChannel channel = Channel;
            if (channel != null)
            {
                channel.evntChannelUnavialable -= new EventHandler<paChannelAbortedEventArgs>(OnChannelAborted);
            }
            try
            {
                Channel?.Dispose();
            }
            catch (Exception ex)
            {
                this.HandleConnectionError(ex);
            }
            _serverChannel = null;
            _activeCollectSemaphor.Dispose();
        }

        #endregion

        /// <summary>
        /// The status check runs under the lock but the remote IsAlive call outside it; Opened and
        /// Closing both allow probing. Any exception, including a missing channel, is routed to
        /// HandleConnectionError and reported as false.
        /// </summary>
        public async Task<bool> KeepAlive()
        {
            try
            {
                lock (_stateSyncObject)
                {
                    var status = this.Status;
                    if (status != AgentConnectionStatus.Opened && status != AgentConnectionStatus.Closing)
                        return false;
                }
                return await this.Channel.IsAlive();
            }
            catch (Exception ex)
            {
                this.HandleConnectionError(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs at most one collect at a time, does nothing unless options are in active mode,
        /// builds the request under the lock, then fetches and processes buffered updates outside
        /// it. Failures are classified in the catch blocks below, and the semaphore slot is
        /// released on every path, including the early return.
        /// </summary>
        internal async Task CollectEventsAsync()
        {
            if (!await _activeCollectSemaphor.WaitAsync(TimeSpan.Zero))
                return;

            try
            {
                GetBufferedEventsRequest request;
                lock (_stateSyncObject)
                {
                    // to handle the scenario in which the collect of events is scheduled in the middle to the closing of the connection,
                    // since the connection is closed when all the scheduled tasks are done and extensions are closed.
                    if (this._connectionOptions == null || !(this._connectionOptions.ActiveMode))
                        return;
                    
                    // The configuration schema depends on AgentVersion; IsHeavyUpdate is true as
                    // soon as at least one extension source is registered.
                    var connectionSchema = this.ConfigurationManager.GetConfigurationLatestUpdate(AgentVersion);
                    request = new GetBufferedEventsRequest()
                    {
                        ConfigurationLatestUpdate = connectionSchema,
                        IsHeavyUpdate = HasActiveExtensionInformationSources()
                    };

                }

                // The remote call runs outside _stateSyncObject so other callbacks are not blocked
                // while waiting on the agent.
                GetBufferedEventsResponse result = await GetBufferedEvents(request);
                // Errors carried inside the response are raised here and handled by the catch
                // blocks below.
                result.ThrowIfNeed();
                result.PrepareUpdatesAfterDeserializations();
                await ProcessActivityEvents(result);
            }
            catch (GetAgentBufferedUpdatesException ex)
            {
                AgentConnection.log.Debug(string.Concat(new object[]
                {
                    "On '",
                    "ActivlyCollectEvents",
                    "' Exception of type '",
                    "GetAgentBufferedUpdatesException",
                    "' was thrown.\r\nError Message: ",
                    ex.Message,
                    ".\r\nException details: ",
                    CalnoRix.General.sxDebug.GetRecursiveException(ex)
                }));
                // Trace: with a count of 0 the first non-active-mode failure only raises the count
                // to 1; a second one then finds 1 and closes the connection through
                // HandleConnectionError.
                if(ex.IsNonActiveMode)
                {
                    if (_communicationErrors > 0) // the next exception will close the connection
                        this.HandleConnectionError(ex);
                    else
                        _communicationErrors++;
                }
                    
                else
                {
                    // Initialization errors are logged only; any other buffered-updates error
                    // closes the connection.
                    if(!ex.IsInitializatioError)
                        this.HandleConnectionError(ex);
                }
            }
            catch (Exception ex)
            {
                AgentConnection.log.Debug(string.Concat(new string[]
                {
                    "On '",
                    "ActivlyCollectEvents",
                    "' Exception of type '",
                    ex.GetType().Name,
                    "' was thrown.\r\nError Message: ",
                    ex.Message,
                    ".\r\nException details: ",
                    CalnoRix.General.sxDebug.GetRecursiveException(ex)
                }));
                this.HandleConnectionError(ex);
            }
            finally
            {
                // Dispose may have already disposed the semaphore on another thread, so the
                // release is guarded and logged rather than allowed to escape.
                if (_activeCollectSemaphor != null)
                {
                    try
                    {
                        _activeCollectSemaphor.Release();
                    }
                    catch (ObjectDisposedException ex)
                    {
                        AgentConnection.log.Warn("event_name=WarnInSemaphoreSlimRelease semaphorName=activeCollectionRight", ex);
                    }
                    catch (Exception ex)
                    {
                        AgentConnection.log.Error("event_name=ErrorInSemaphoreSlimRelease semaphorName=activeCollectionRight", ex);
                    }
                }
            }
        }

        /// <summary>
        /// The context is registered before invoking, so status callbacks that arrive during the
        /// invoke can find it. Invoke failures do not propagate to the caller; they become a
        /// Faulted status through OnInvokeActionFaulted, and the context is returned either way.
        /// </summary>
        public async Task<ActionInvocationContext> StartActionAsync(paAction action, Action cleanupAction)
        {
            ActionInvocationContext context = CreateActionInvocationContext(action, cleanupAction);
            try
            {
                await InvokeActionAsync(action);
            }
            catch (Exception ex)
            {
                OnInvokeActionFaulted(action, ex);
            }

            return context;
        }

        /// <summary>
        /// An empty sPath defaults to the ActionId. The indexer assignment means a second context
        /// with the same id replaces the first; the completion delegate removes the entry and runs
        /// the caller's cleanup.
        /// </summary>
        private ActionInvocationContext CreateActionInvocationContext(paAction action, Action cleanupAction)
        {

            if (String.IsNullOrEmpty(action.sPath))
            {
                action.sPath = action.ActionId;
            }
            ActionInvocationContext context = new ActionInvocationContext(action, delegate (paAction a)
            {
                this.OnActionComplete(a, cleanupAction);
            });
            lock (_actionInvocations)
            {
                _actionInvocations[context.Id] = context;
            }
            return context;
        }

        /// <summary>
        /// Marks the action as faulted with an error result and pushes it through OnActionStatus,
        /// so the registered context receives it like any status from the agent.
        /// </summary>
        private void OnInvokeActionFaulted(paAction action, Exception ex)
        {
            _actionLog.Error("Error on invoke targetId=" + action.sTargetAgent + " actionId=" + action.ActionId, ex);
            action.ErrorOnInvoke = true;
            action.eExecutionStatus = eActionState.Faulted;
            action.eResult = eActionResult.Error;
            action.sMessage = "An error occurred while sending action details to the target machine.\r\n" + CalnoRix.General.sxDebug.GetRecursiveException(ex);
            this.OnActionStatus(action, DateTime.Now);
        }

        /// <summary>
        /// Convenience overload with a no-op cleanup action.
        /// </summary>
        public Task<ActionInvocationContext> StartActionAsync(paAction action)
        {
            return StartActionAsync(action, () => { });
        }

        /// <summary>
        /// Throws InvalidOperationException unless the status is exactly Opened; Closing is refused
        /// here.
        /// </summary>
        public virtual async Task PostActionMessage(paAction action)
        {
            if (Status != AgentConnectionStatus.Opened)
                throw new InvalidOperationException("Failed to send a message to a running action. The connection is not opened.");

            await Channel.PostActionMessage(action);
        }

        /// <summary>
        /// Returns null when no running action is registered under the ActionId.
        /// </summary>
        public ActionInvocationContext GetRunningActionContext(paAction action)
        {
            ActionInvocationContext context;
            lock (_actionInvocations)
            {
                _actionInvocations.TryGetValue(action.ActionId, out context);
            }
            return context;
        }

        /// <summary>
        /// A non-built-in instruction the agent does not yet have is uploaded first, then the
        /// version check runs, then the request is sent. A failed check throws
        /// InvalidOperationException, which StartActionAsync turns into a Faulted status.
        /// </summary>
        protected virtual async Task InvokeActionAsync(paAction action)
        {
            Instruction instruction = InstructionFactory.GetInstructionByID(action.InstructionId);
            if (!instruction.bBuiltIn && !await Channel.HasCustomInstructionAsync(action.InstructionId))
            {
                // Add custom instruction 
                await Channel.AddCustomInstructionAsync(instruction.CreateDetailedInfo());
            }
            string errorMsg;
            if (!IsInstructionSupported(instruction, AgentVersion, out errorMsg))
                throw new InvalidOperationException(errorMsg);
            await Channel.ProcessActionRequestAsync(action);
        }

        /// <summary>
        /// Two version gates: instructions with named arguments need at least
        /// Utils.MinimumSBAParametersSupportedClientVersion, and every instruction needs its own
        /// minimum. Example: a minimum of 2.0 against an agent reporting 1.5 fails with the title
        /// in the message. On success the message is an empty string.
        /// </summary>
        private bool IsInstructionSupported(Instruction instruction, Version targetAgentClientVersion, out string message)
        {
            if (instruction.IsSBA)
            {
                var sbaInformation = instruction.Tag as SBAVersion;
                var hasNamedParameters = 
                    sbaInformation?.SBADescriptor?.ExecutionDescriptor?.GetArguments()?.Any(a =>
                        !String.IsNullOrEmpty(a.ArgumentName));
                
                // The null-conditional chain yields bool?, and comparing with true treats a
                // missing descriptor or argument list as having no named parameters.
                if (hasNamedParameters == true)
                {
                    if (targetAgentClientVersion < Utils.MinimumSBAParametersSupportedClientVersion)
                    {
                        message =
                            string.Format(
                                "Unable to run the action. Named parameters requires agent version {0} or onwards.",
                                Utils.MinimumSBAParametersSupportedClientVersion);
                        return false;
                    }
                }
            }

            if (targetAgentClientVersion < instruction.InstructionInfo?.MinSupportedClientAgentVersion)
            {
                message =
                    string.Format(
                        "Unable to run the action.{0} requires agent version {1} or onwards", instruction.Title,
                        instruction.InstructionInfo?.MinSupportedClientAgentVersion);
                return false;
            }
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// Called through the delegate given to the context when the action completes; the
        /// dictionary entry is removed before the cleanup runs, so cleanup code no longer finds the
        /// context.
        /// </summary>
        private void OnActionComplete(paAction action, Action cleanupAction)
        {
            _actionLog.Debug(string.Format(
                "AgentConnection - OnActionComplete - target id: {0}, id = {1} status = {2}, result = {3}",
                action.sTargetAgent,
                action.ActionId,
                action.eExecutionStatus,
                action.eResult));

            lock (this._actionInvocations)
            {
                this._actionInvocations.Remove(action.ActionId);
            }
            cleanupAction();
        }

        /// <summary>
        /// Statuses for ids without a registered context are dropped silently. The context is
        /// called outside the lock, so other threads are not blocked while its handlers run, which
        /// may end in OnActionComplete taking the same lock.
        /// </summary>
        protected void OnActionStatus(paAction action, DateTime time)
        {
            _actionLog.Debug(string.Format(
                "AgentConnection - OnActionStatus - target id: {0}, id = {1} status = {2}, result = {3}",
                action.sTargetAgent,
                action.ActionId,
                action.eExecutionStatus,
                action.eResult));

            ActionInvocationContext context;
            lock (this._actionInvocations)
            {
                if (this._actionInvocations.TryGetValue(action.ActionId, out context) == false)
                {
                    return;
                }
            }
            context.ChangeActionStatus(action, time, false);
        }

        /// <summary>
        /// Same lookup as OnActionStatus, but forwards the action as a message to the running
        /// context; unknown ids are ignored.
        /// </summary>
        private void OnActionMessage(paAction action)
        {
            _actionLog.Debug(string.Format(
                "AgentConnection - OnActionMessage - target id: {0}, id = {1} status = {2}, result = {3}",
                action.sTargetAgent,
                action.ActionId,
                action.eExecutionStatus,
                action.eResult));

            ActionInvocationContext context;
            lock (this._actionInvocations)
            {
                if (this._actionInvocations.TryGetValue(action.ActionId, out context) == false)
                {
                    return;
                }
            }
            context.ReceiveActionMessage(action);
        }

        /// <summary>
        /// Does nothing when the value is unchanged. The apply step runs under the lock, including
        /// its synchronous remote call, through the reentrant lock in ApplyCurrentOptions.
        /// </summary>
        public void SetPoDOptions(bool processOnDemand)
        {
            lock (_stateSyncObject)
            {
                if (processOnDemand == ProcessOnDemand) return;
                ProcessOnDemand = processOnDemand;
                ApplyCurrentOptions();
            }
        }

        /// <summary>
        /// Failures here fault only the target source, not the whole connection. For the agent's
        /// own snapshot, acceptance is followed by starting to receive updates and reporting the
        /// Streaming state; snapshots for unknown sources are dropped.
        /// </summary>
        protected void ProcessRecordsSnapshot(ComputerSnapshot snapshot)
        {
            var (source, isAgentConnection) = ResolveSnapshotSource(snapshot);
            if (source == null)
                return;

            try
            {
                source.AcceptSnapshot(snapshot);
                if (isAgentConnection)
                {
                    Channel.StartRecieving();
                    ReportAgentState(AgentStateReporting.AgentState.Streaming);
                }
                log.Debug($"event_name=ProcessedSnapshot connectionId={Id}");
            }
            catch (Exception ex)
            {
                log.Debug(String.Concat(
                    "On '", "ProcessRecordsSnapshot", "' Exception of type '",
                    ex.GetType().Name, "' was thrown.\r\nError Message: ",
                    ex.Message, ".\r\nException details: ",
                    CalnoRix.General.sxDebug.GetRecursiveException(ex)));
                source.FaultSource(ex, null);
            }
        }

        /// <summary>
        /// Async twin of ProcessRecordsSnapshot with the same source resolution and fault handling;
        /// used by GetComputerSnapshotAsync and ProcessActivityEvents.
        /// </summary>
        protected async Task ProcessRecordsSnapshotAsync(ComputerSnapshot snapshot)
        {
            var (source, isAgentConnection) = ResolveSnapshotSource(snapshot);
            if (source == null)
                return;

            try
            {
                source.AcceptSnapshot(snapshot);
                if (isAgentConnection)
                {
                    await Channel.StartReceivingAsync();
                    ReportAgentState(AgentStateReporting.AgentState.Streaming);
                }
                log.Debug($"event_name=ProcessedSnapshot connectionId={Id}");
            }
            catch (Exception ex)
            {
                log.Debug(String.Concat(
                    "On '", "ProcessRecordsSnapshot", "' Exception of type '",
                    ex.GetType().Name, "' was thrown.\r\nError Message: ",
                    ex.Message, ".\r\nException details: ",
                    CalnoRix.General.sxDebug.GetRecursiveException(ex)));
                source.FaultSource(ex, null);
            }
        }

        /// <summary>
        /// Stamps the arrival time even when the snapshot is dropped. Computer snapshots map to Id
        /// and others to InstanceId parsed as a Guid. An unknown source yields (null, false), which
        /// callers treat as drop. When processes are disabled, the agent snapshot's process records
        /// are replaced by an empty collection before it is accepted.
        /// </summary>
        private (ZalriVioInformationSource Source, bool IsAgentConnection)
            ResolveSnapshotSource(ComputerSnapshot snapshot)
        {
            log.Debug($"event_name=ProcessingSnapshot connectionId={Id}");

            Guid sourceId;
            bool isAgentConnection = false;
            _lastInformationUpdateTimestamp = DateTime.Now;
            // information of agent itself is a different source
            if (snapshot.SnapshotType == SnapshotType.Computer)
            {
                sourceId = Id;
                isAgentConnection = true;
            }
            else
            {
                sourceId = new Guid(snapshot.InstanceId);
            }
            ZalriVioInformationSource source;
            lock (_stateSyncObject)
            {
                if (!_sources.TryGetValue(sourceId, out source))
                {
                    return (null, false);
                }

                if (isAgentConnection)
                {
                    if (ConnectionOptions.ProcessDisabled)
                    {
                        // Removes Processes records ...
                        snapshot.Processes = new RecordDataCollection();
                    }
                }
            }

            return (source, isAgentConnection);
        }

        /// <summary>
        /// Events are routed by the IsExtensionUpdate flag, not by snapshot type: extension updates
        /// use InstanceId, everything else goes to the agent source. Unlike snapshot handling, an
        /// exception here errors the whole connection.
        /// </summary>
        protected void ProcessInformationEvents(RecordEventCollection eventsCollection)
        {
            _lastInformationUpdateTimestamp = DateTime.Now;
            Guid sourceId = Guid.Empty;
            bool isAgentConnection = false;
            if (eventsCollection.IsExtensionUpdate)
            {
                sourceId = new Guid(eventsCollection.InstanceId);
            }
            else
            {
                sourceId = Id;
                isAgentConnection = true;
            }
            try
            {
                ZalriVioInformationSource source;
                lock (_stateSyncObject)
                {
                    if (!_sources.TryGetValue(sourceId, out source))
                    {
                        return;
                    }
                    if (isAgentConnection)
                    {
                        if (ConnectionOptions.ProcessDisabled)
                        {
                            // Removing processes events...
                            RecordEventCollection eventCollection = new RecordEventCollection();
                            // Example: events from the tables Processes, Services and Processes
                            // leave only the Services event in the new collection.
                            foreach (RecordEvent recEvent in eventsCollection.Events)
                            {
                                if (recEvent.Data.TableName != "Processes")
                                {
                                    eventCollection.Events.Add(recEvent);
                                }
                            }
                            eventsCollection = eventCollection;
                        }
                    }
                }
                source.AcceptEventCollection(eventsCollection);
            }
            catch (Exception ex)
            {
                log.Debug(string.Concat(new string[]
                {
                    "On '",
                    "ProcessInformationEvents",
                    "' Exception of type '",
                    ex.GetType().Name,
                    "' was thrown.\r\nError Message: ",
                    ex.Message,
                    ".\r\nException details: ",
                    CalnoRix.General.sxDebug.GetRecursiveException(ex)
                }));
                HandleConnectionError(ex);
            }
        }

        /// <summary>
        /// Notifies the connection that extension encounters an error.
        /// </summary>
        internal void NotifySourceFaulted(SourceFaultedEventArgs args)
        {
            // Sources that are not extension sources, and unknown ids, are ignored.
            ZalriVioInformationSource source;
            if (!TryGetInformationSource(args.SourceId, out source))
            {
                return;
            }

            ExtensionInformationSource extensionInfoSource = source as ExtensionInformationSource;
            if (extensionInfoSource != null)
            {
                extensionInfoSource.DispatchFaulted(args);
            }
        }

        /// <summary>
        /// An id that does not parse as a Guid, including null, returns false instead of throwing.
        /// </summary>
        public bool TryGetInformationSource(string sourceId, out ZalriVioInformationSource source)
        {
            Guid sourceGuid = Guid.Empty;
            try
            {
                sourceGuid = new Guid(sourceId);
            }
            catch (Exception)
            {
                source = null;
                return false;
            }
            lock (_stateSyncObject)
            {
                return _sources.TryGetValue(sourceGuid, out source);
            }
        }

        #region Accepting Request

        /// <summary>
        /// Needs an opened channel for UserInfo, Encryptor and the certificate policy. The
        /// identifier comes from the impersonation credential, or the literal
        /// "EmptyWinIdClientToken" when validation fails. Without a certificate policy, "valid@"
        /// plus the identifier is encoded with the system default encoding, encrypted and put into
        /// UserInfo.UserTokens; with a policy, the provider generates a claim into
        /// request.UserTokens instead.
        /// </summary>
        private void ComputeSecurityTokensValue(RegisterRequest request)
        {
            IsxCredential credential;
            paAuthenticationManager authMgr = new paAuthenticationManager();
            paUserContext userContext = new paUserContext();
            userContext.TargetDomainDnsName = DomainDnsName;
            userContext.TargetMachineDnsName = DnsName;
            try
            {
                credential = userContext.GetImpersonationCredential();
                CredentialsCache.Validate(credential);
            }
            catch
            {
                credential = null;
                log.Debug($" Creds validation has failed but flow will NOT be stopped. userTokens will get AuthorizedClaim.AgentClientToken\r\n  function=Identify OrgId={request?.UserInfo?.OrgId} UserName={request?.UserInfo?.UserName}");
            }

            string userIdentifier = credential != null ? authMgr.Identify(credential) : "EmptyWinIdClientToken";

            paUserInfo copiedUserInfo = UserInfo;
            copiedUserInfo.ProtectData(Encryptor);
            request.UserInfo = copiedUserInfo;

            string agentCertificatePolicy = _serverChannel.ClientCertificatePolicy;
            if (string.IsNullOrEmpty(agentCertificatePolicy))
            {
                string token = "valid@" + userIdentifier;
                byte[] userToken = Encoding.Default.GetBytes(token);
                userToken = Encryptor.Encrypt(userToken);
                copiedUserInfo.UserTokens = userToken;
            }
            else
            {
                request.UserTokens = ConnectionProvider.GenerateClaim(userIdentifier, _serverChannel, agentCertificatePolicy);
            }
        }
        /// <summary>
        /// Closed and Faulted refuse with OperationCanceledException; any other status becomes
        /// Opened and is reported. The channel info, framework version and runtime id are then
        /// taken from the channel, the abort handler is attached, and OnOpened records metrics. An
        /// empty Id marks the local connection and is logged.
        /// </summary>
        internal void OpenChannel(AgentChannelInfo serverChannel)
        {
            if (Id == Guid.Empty)
            {
                AgentConnectionProvider.DebugLog.Info("Local connection is opened.");
            }

            lock (_stateSyncObject)
            {
                switch (this.Status)
                {
                    case AgentConnectionStatus.Closed:
                    case AgentConnectionStatus.Faulted:
                        throw new OperationCanceledException();
                }
                Status = AgentConnectionStatus.Opened;
            }
            
            _serverChannel = serverChannel;
            KnownFrameworkVersion = serverChannel.FrameworkVersion;
            AgentRuntimeId = serverChannel.AgentInfo.AgentID;
            serverChannel.Channel.evntChannelUnavialable += new EventHandler<paChannelAbortedEventArgs>(this.OnChannelAborted);
            OnOpened();
        }

        /// <summary>
        /// Ignored unless the status is Opened. The error is handled under the lock, then a
        /// synthetic 504 message goes through ProcessAgentMessage outside the lock so the provider
        /// learns of the loss. An empty error message is replaced by a default text.
        /// </summary>
        private void OnChannelAborted(object sender, paChannelAbortedEventArgs e)
        {
            string response = e.ErrorMessage;
            if (string.IsNullOrEmpty(response))
            {
                response = "Communication to ZalriVio agent lost.";
            }

            lock (_stateSyncObject)
            {
                if (this.Status != AgentConnectionStatus.Opened)
                {
                    return;
                }
                this.HandleConnectionError(new Exception(response));
            }

            // Notify by posting a message to this connection.
            paServerMessage serverMessage = new paServerMessage();
            serverMessage.Code = 504;
            serverMessage.Message = response;
            serverMessage.ComputerName = DnsName;
            this.ProcessAgentMessage(serverMessage);
        }

        /// <summary>
        /// Security tokens are computed first, then the current options are stored both in the
        /// request and in ConnectionOptions before the remote call. A
        /// FaultException&lt;ExceptionDetail&gt; is logged and rethrown as a plain Exception with
        /// the detail message; other exceptions propagate unchanged. After success, the local-admin
        /// flag is decrypted with Encryptor and kept on the channel info.
        /// </summary>
        internal async Task<RegisterResponse> RegisterAsync(RegisterRequest request)
        {
            ComputeSecurityTokensValue(request);
            RegisterResponse response = null;

            lock (_stateSyncObject)
            {
                AgentConnectionOptions options = this.GetCurrentOptions();
                request.ConnectionOptions = options;

                this.ConnectionOptions = options;
            }

            try
            {
                response = await Channel.RegisterAsync(request);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                if (ex?.Detail != null)
                {
                    log.Error($"Agent registration failed. Err= {ex?.Detail.Message} Inner= {ex?.Detail.InnerException?.Message} Stack= {ex?.Detail.StackTrace}");
                }
                throw new Exception(ex?.Detail.Message ?? "Agent registration error");
            }

            bool isLocalAdmin = response.IsLocalAdmin(Encryptor);
            _serverChannel.IsLocalAdmin = isLocalAdmin;
            return response;
        }
        /// <summary>
        /// Example: provider ProcessDisabled true with ProcessOnDemand true gives ProcessDisabled
        /// false; ProcessOnDemand can only re-enable processes, never disable them.
        /// </summary>
        protected AgentConnectionOptions GetCurrentOptions()
        {
            AgentConnectionOptions options = new AgentConnectionOptions()
            {
                ActiveMode = ConnectionProvider.IsActiveMode,
                ProcessDisabled = ConnectionProvider.ProcessDisabled,
            };
            if (options.ProcessDisabled)
            {
                if (ProcessOnDemand)
                {
                    options.ProcessDisabled = false;
                }
            }
            return options;
        }

        /// <summary>
        /// Applies only while Opened or Closing and only when the options differ. The new options
        /// are stored before sending, so a failed send keeps them locally and errors the
        /// connection. Example: ProcessDisabled going from false to true notifies the agent source
        /// that its process channel is disconnected.
        /// </summary>
        private void ApplyCurrentOptions()
        {
            lock (_stateSyncObject)
            {
                switch (Status)
                {
                    case AgentConnectionStatus.Opened:
                    case AgentConnectionStatus.Closing:
                        break;
                    default:
                        return;
                }
                // update services options, and send changes options.
                AgentConnectionOptions options = this.GetCurrentOptions();
                if (options.IsConnectionSettingsIdentical(ConnectionOptions))
                {
                    return;
                }
                bool pod = this.ConnectionOptions.ProcessDisabled;
                bool updatePod = options .ProcessDisabled;
                try
                {
                    this.ConnectionOptions = options;
                    var request = new AgentConnectionOptionsRequest();
                    request.ConnectionOptions = options;
                    ChangeAgentConnectionOptions(request);

                    // The non-short-circuit & gives the same result as && for these two bools.
                    if (!pod & updatePod)
                    {
                        ZalriVioInformationSource source;
                        if (_sources.TryGetValue(Id, out source))
                        {
                            ((AgentInformationSource)source).RaiseProcessChannelDisconnected();
                        }
                    }

                }
                catch (Exception ex)
                {
                    this.HandleConnectionError(ex);
                }
            }
        }

        /// <summary>
        /// Same decision as ApplyCurrentOptions, but the flags and request are captured under the
        /// lock and the remote call runs outside it; the lock is taken again only to notify the
        /// agent source.
        /// </summary>
        internal async Task ApplyCurrentOptionsAsync()
        {
            bool pod;
            bool updatePod;
            AgentConnectionOptionsRequest request;

            lock (_stateSyncObject)
            {
                switch (Status)
                {
                    case AgentConnectionStatus.Opened:
                    case AgentConnectionStatus.Closing:
                        break;
                    default:
                        return;
                }
                // update services options, and send changes options.
                AgentConnectionOptions options = this.GetCurrentOptions();
                if (options.IsConnectionSettingsIdentical(ConnectionOptions))
                {
                    return;
                }
                pod = this.ConnectionOptions.ProcessDisabled;
                updatePod = options.ProcessDisabled;
                this.ConnectionOptions = options;
                request = new AgentConnectionOptionsRequest { ConnectionOptions = options };
            }

            try
            {
                await ChangeAgentConnectionOptionsAsync(request);

                lock (_stateSyncObject)
                {
                    if (!pod & updatePod)
                    {
                        ZalriVioInformationSource source;
                        if (_sources.TryGetValue(Id, out source))
                        {
                            ((AgentInformationSource)source).RaiseProcessChannelDisconnected();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleConnectionError(ex);
            }
        }

        /// <summary>
        /// Virtual seam so subclasses can replace the synchronous options call on the channel.
        /// </summary>
        protected virtual void ChangeAgentConnectionOptions(AgentConnectionOptionsRequest request)
        {
            Channel.ChangeAgentConnectionOptions(request);
        }

        /// <summary>
        /// Virtual seam for the asynchronous options call.
        /// </summary>
        protected virtual Task ChangeAgentConnectionOptionsAsync(AgentConnectionOptionsRequest request)
        {
            return Channel.ChangeAgentConnectionOptionsAsync(request);
        }

        /// <summary>
        /// Closing metrics are reported first. Under the lock, the status becomes Closing and the
        /// sources are copied and cleared, so later lookups no longer find them. Running actions
        /// are aborted with a fixed message, then the sources are closed one at a time in sorted
        /// order. The status stays Closing; Dispose sets Closed.
        /// </summary>
        internal async Task CloseAsync()
        {
            log.Debug($"event_name=AgentConnection_BeginCloseAsync id={Id} dnsName={DnsName} ...");
            List<ZalriVioInformationSource> agentSources = null;
            OnClosing();

            lock (_stateSyncObject)
            {
                Status = AgentConnectionStatus.Closing;
                agentSources = (from source in _sources.Values
                                select source).ToList();
                _sources.Clear();
            }

            lock (_actionInvocations)
            {
                // Iterates a copy of the values so the dictionary can be cleared right after the
                // loop.
                foreach (ActionInvocationContext context in _actionInvocations.Values.ToList())
                {
                    context.Abort("Operation ended prematurely. Connection was lost.");
                }
                _actionInvocations.Clear();
            }

            // sort all sources to close extension before ES
            agentSources.Sort(CompareSources);

            foreach (var source in agentSources)
            {
                await source.CloseAsync();
            }

            log.Debug($"event_name=AgentConnectionClosedAsync id={Id} dnsName={DnsName} ...");
        }

        /// <summary>
        /// Removes a source by id under the state lock so later lookups no longer route data to it.
        /// </summary>
        internal void RemoveInformationSource(Guid sourceId)
        {
            lock (_stateSyncObject)
            {
                _sources.Remove(sourceId);
            }
        }

        /// <summary>
        /// Snapshots are processed before events, each in the order received; the first exception
        /// stops the rest of the batch and errors the whole connection.
        /// </summary>
        private async Task ProcessActivityEvents(GetBufferedEventsResponse response)
        {
            try
            {
                if (response.Snapshots != null)
                {
                    foreach (var snap in response.Snapshots)
                    {
                        await ProcessRecordsSnapshotAsync(snap);
                    }
                }

                if (response.Events != null)
                {
                    foreach (var ev in response.Events)
                    {
                        ProcessInformationEvents(ev);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Debug(string.Concat(new string[]
                {
                    "On '",
                    "ProcessActivityEvents",
                    "' Exception of type '",
                    ex.GetType().Name,
                    "' was thrown.\r\nError Message: ",
                    ex.Message,
                    ".\r\nException details: ",
                    CalnoRix.General.sxDebug.GetRecursiveException(ex)
                }));
                this.HandleConnectionError(ex);
            }
        }

        /// <summary>
        /// Virtual seam over the channel's buffered-events call.
        /// </summary>
        protected virtual Task<GetBufferedEventsResponse> GetBufferedEvents(GetBufferedEventsRequest request)
        {
            return Channel.GetBufferedEvents(request);
        }

        /// <summary>
        /// Takes no lock itself; its caller in CollectEventsAsync already holds _stateSyncObject.
        /// </summary>
        protected bool HasActiveExtensionInformationSources()
        {
            return _sources.Values.OfType<ExtensionInformationSource>().Any();
        }
        #endregion Accepting Request

        /// <summary>
        /// With a non-blank callerName, only the stickiness flag is set. Otherwise it logs, returns
        /// when already Closed or Closing so repeat calls have no further effect, and otherwise
        /// faults every source. For a non-empty Id it also moves the status to Closing and
        /// disconnects; the local connection (empty Id) keeps its status.
        /// </summary>
        internal void HandleConnectionError(Exception ex, string callerName = null)
        {
            lock (_stateSyncObject)
            {
                IsStickinessEnabled = true;
                if (string.IsNullOrWhiteSpace(callerName))
                {
                    AgentConnection.log.Warn(string.Format("An error occurred on a connection to {0}. Connection state: {1}", this.DnsName, this.Status), ex);
                    switch (Status)
                    {
                        case AgentConnectionStatus.Closed:
                        case AgentConnectionStatus.Closing:
                            return;
                    }
                    if (Id != Guid.Empty)
                    {
                        Status = AgentConnectionStatus.Closing;
                    }

                    foreach (var source in this._sources.Values)
                    {
                        source.FaultSource(ex, null);
                    }

                    if (Id != Guid.Empty)
                    {
                        this.Disconnect();
                    }
                }
            }
        }

        /// <summary>
        /// Without a task factory the action runs directly on the thread pool and its task is not
        /// observed here; with one, it is queued in this connection's partition queue.
        /// </summary>
        internal void EnqueueAction(ZalriVioInformationSource source, Action action, CancellationToken cancellationToken)
        {
            if (_taskFactory == null)
            {
                var task = Task.Run(action, cancellationToken);
                return;
            }

            _queue.Enqueue(new Throttling.UserAction(action, cancellationToken));
        }

        /// <summary>
        /// The callback is wrapped in InvokeSafely on both paths, so its exceptions are routed to
        /// the connection or the source instead of being lost in the task.
        /// </summary>
        internal void EnqueueAction<T>(ZalriVioInformationSource source, Action<T> callback, T argument, CancellationToken cancellationToken)
        {
            if (_taskFactory == null)
            {
                var task = Task.Run(() => InvokeSafely(source, callback, argument), cancellationToken);
                return;
            }

            _queue.Enqueue(new Throttling.UserAction(() => InvokeSafely(source, callback, argument), cancellationToken));
        }

        /// <summary>
        /// A failure in the agent's own source (SourceId equal to Id) errors the whole connection;
        /// a failure in an extension source faults only that source.
        /// </summary>
        private void InvokeSafely<T>(ZalriVioInformationSource source, Action<T> callback, T argument)
        {
            try
            {
                callback(argument);
            }
            catch (Exception exception)
            {
                if (source.SourceId == this.Id)
                {
                    this.HandleConnectionError(exception);
                }
                else
                {
                    source.FaultSource(exception, null);
                }
            }
        }

        /// <summary>
        /// Virtual hook run at the end of OpenChannel, once the channel fields are set.
        /// </summary>
        protected virtual void OnOpened()
        {
            this.ReportOpenedMetrics();
        }

        /// <summary>
        /// Virtual hook run at the start of CloseAsync, before the status changes.
        /// </summary>
        protected virtual void OnClosing()
        {
            this.ReportClosedMetrics();
        }

        /// <summary>
        /// Maps the encryption use case: if the agent does not enable encryption, NoSupport; if it
        /// does and the channel is encrypted, EncSuccess; otherwise EncDisabled. A CoreVersionCode
        /// of -1 skips the core distribution update. All exceptions are swallowed, so metrics never
        /// block opening.
        /// </summary>
        private void ReportOpenedMetrics()
        {
            try
            {
                var encEnabled = _serverChannel.Channel.IsEncrypted;
                var isEnabled = _serverChannel.AgentInfo.EncryptedChannel;
                var fxVersion = _serverChannel.AgentInfo.VersionCode;
                var coreVersion = _serverChannel.AgentInfo.CoreVersionCode;
                _fxVersion = fxVersion;
                _coreVersion = coreVersion;
                var encUsecase = AgentEncUsecase.NoSupport;
                if (isEnabled)
                {
                    encUsecase = encEnabled ? AgentEncUsecase.EncSuccess : AgentEncUsecase.EncDisabled;
                }
                ConnectionProvider.MetricsLogger.UpdateAgentEncUsecase(this.DnsName, encUsecase);
                ConnectionProvider.MetricsLogger.UpdateNetFxDistribution(fxVersion, true);
                if (coreVersion != -1)
                {
                    ConnectionProvider.MetricsLogger.UpdateNetCoreDistribution(coreVersion, true);
                }

                ConnectionProvider.UpdateAgentStatsFromInfo(this, this.AgentVersion, true);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Decrements only what ReportOpenedMetrics recorded and clears it, so repeated calls do
        /// not decrement twice; the stats update with false still runs each time. Exceptions are
        /// swallowed.
        /// </summary>
        private void ReportClosedMetrics()
        {
            try
            {
                if (_fxVersion != null)
                {
                    ConnectionProvider.MetricsLogger.UpdateNetFxDistribution((int)_fxVersion, false);
                    _fxVersion = null;
                }
                if (_coreVersion != null)
                {
                    ConnectionProvider.MetricsLogger.UpdateNetCoreDistribution((int)_coreVersion, false);
                    _coreVersion = null;
                }

                ConnectionProvider.UpdateAgentStatsFromInfo(this, this.AgentVersion, false);

            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Skipped entirely when SkipStateReporting is set; otherwise the state is stored under the
        /// identity derived from this connection.
        /// </summary>
        private void ReportAgentState(CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting.AgentState state)
        {
            if (this.SkipStateReporting)
            {
                return;
            }

            this.ConnectionProvider.AgentsStateRepository.UpdateAgentState(AgentConnectionExtensions.ToIdentity(this), state);
        }

        /// <summary>
        /// Example: the agent source (SourceId equal to Id) scores 1 and extension sources 0, so an
        /// ascending sort puts extensions first and the agent source last; the order among
        /// extensions is not defined.
        /// </summary>
        private int CompareSources(ZalriVioInformationSource x, ZalriVioInformationSource y)
        {
            int i = ((x.SourceId == Id) ? 1 : 0);
            int j = ((y.SourceId == Id) ? 1 : 0);

            return i.CompareTo(j);
        }
    }
}
