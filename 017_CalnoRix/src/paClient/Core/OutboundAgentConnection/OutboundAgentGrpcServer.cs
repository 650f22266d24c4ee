/*
 * Runs one gRPC server that accepts connections from outbound agents and binds it to this node's
 * detected IP address. It keeps the server's state in step with cluster, settings and
 * monitor-client events. Joining the cluster sets the cipher-suite environment variable and starts
 * an hourly timer whose ticks try to start the server, and enabling outbound communication makes
 * that timer fire at once. A change to this node's public DNS name restarts the server, and
 * removing this node's monitor client stops it. Start, restart and stop all serialise on one
 * semaphore, and each status change is reported to the metrics logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.Communication.Grpc;
using ZalriVio.Communication.Grpc.v1;
using Grpc.Core;
using Grpc.Core.Interceptors;
using log4net;
using Microsoft.Win32;
using paClient.Core.CalnoRix;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.ZalriVio.CoreComponents.GrpcServices.V1;
using CalnoRix.ZalriVio.Communication;

namespace paClient.Core.OutboundAgentConnection
{
    /// <summary>
    /// Manages the lifecycle of gRPC server that allows the machine to receive connections from external (outbound) machines.
    /// </summary>
    internal partial class OutboundAgentGrpcServer : IOutboundAgentServerStatusProvider
    {
        #region Fields

        /// <summary>
        /// Period of the start timer. StartServer returns early while Running, so ticks only do
        /// work after a failed start or a stop.
        /// </summary>
        private static readonly TimeSpan RetryServerStartTimerPeriod = TimeSpan.FromHours(1);
        private static readonly ILog Log = LogManager.GetLogger(nameof(OutboundAgentGrpcServer));

        private readonly MonitorCluster _monitorCluster;
        private readonly OutboundAgentCertificateProvider _certificateProvider;
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private readonly IAgentSettingsComponent _agentSettingsComponent;
        private readonly IOutboundConnectionErrorReporter _outboundConnectionErrorReporter;
        private readonly IConnectionsMetricsLogger _connectionsMetricsLogger;

        private readonly AgentCallbackGrpcServiceV1 _agentCallbackGrpcServiceV1;
        private readonly BrokerProviderGrpcServiceV1 _brokerProviderServiceV1;
        private readonly ConnectionBrokerGrpcServiceV1 _connectionBrokerServiceV1;
        private readonly AgentConnectionGrpcServiceV1 _agentConnectionServiceV1;
        private readonly AgentOperationsGrpcServiceV1 _agentOperationsServiceV1;
        private readonly SecurityGrpcServiceV1 _securityServiceV1;

        private readonly GrpcVersionsService _grpcVersionsService;

        private readonly List<Interceptor> _interceptors;

        /// <summary>
        /// Single-slot gate shared by StartServer, RestartServerAsync and StopServerAsync so their
        /// bind and kill steps don't interleave. TryBindServerToMainNetworkAdapter and
        /// StopServerCoreAsync expect their caller to hold it.
        /// </summary>
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Stays null until the first cluster join, and also serves as the flag that lets
        /// OnClusterJoined do its work only once.
        /// </summary>
        private Timer _retryServerStartTimer = null;
        private OutboundServerStatus _serverStatus;
        /// <summary>
        /// Backing delegate for OutboundServerStartFailed, raised from
        /// TryBindServerToMainNetworkAdapter when a start attempt throws.
        /// </summary>
        private EventHandler<EventArgs> _outboundServerStartFailedHandlers;

        /// <summary>
        /// Holds the detected address, even when the server fell back to another binding; it is
        /// used in stop error reports and cleared on a successful stop.
        /// </summary>
        private string _hostAddress;
        private Server _server;

        #endregion


        #region Constructors

        public OutboundAgentGrpcServer(
            MonitorCluster monitorCluster,
            OutboundAgentCertificateProvider certificateProvider,
            IMonitorClientsComponent monitorClientsComponent,
            IAgentSettingsComponent agentSettingsComponent,
            IOutboundConnectionErrorReporter outboundConnectionErrorReporter,
            IConnectionsMetricsLogger connectionsMetricsLogger,
            AgentCallbackGrpcServiceV1 agentCallbackGrpcServiceV1,
            BrokerProviderGrpcServiceV1 brokerProviderServiceV1,
            ConnectionBrokerGrpcServiceV1 connectionBrokerServiceV1,
            AgentConnectionGrpcServiceV1 agentConnectionServiceV1,
            AgentOperationsGrpcServiceV1 agentOperationsServiceV1,
            SecurityGrpcServiceV1 securityServiceV1,
            GrpcVersionsService grpcVersionsService,
            IEnumerable<Interceptor> interceptors)
        {
            _monitorCluster = monitorCluster ?? throw new ArgumentNullException(nameof(monitorCluster));
            _certificateProvider = certificateProvider ?? throw new ArgumentNullException(nameof(certificateProvider));
            _monitorClientsComponent = monitorClientsComponent ?? throw new ArgumentNullException(nameof(monitorClientsComponent));
            _agentSettingsComponent = agentSettingsComponent ?? throw new ArgumentNullException(nameof(agentSettingsComponent));
            _outboundConnectionErrorReporter = outboundConnectionErrorReporter ?? throw new ArgumentNullException(nameof(outboundConnectionErrorReporter));
            _connectionsMetricsLogger = connectionsMetricsLogger ?? throw new ArgumentNullException(nameof(connectionsMetricsLogger));

            _agentCallbackGrpcServiceV1 = agentCallbackGrpcServiceV1 ?? throw new ArgumentNullException(nameof(agentCallbackGrpcServiceV1));
            _brokerProviderServiceV1 = brokerProviderServiceV1 ?? throw new ArgumentNullException(nameof(brokerProviderServiceV1));
            _connectionBrokerServiceV1 = connectionBrokerServiceV1 ?? throw new ArgumentNullException(nameof(connectionBrokerServiceV1));
            _agentConnectionServiceV1 = agentConnectionServiceV1 ?? throw new ArgumentNullException(nameof(agentConnectionServiceV1));
            _agentOperationsServiceV1 = agentOperationsServiceV1 ?? throw new ArgumentNullException(nameof(agentOperationsServiceV1));
            _securityServiceV1 = securityServiceV1 ?? throw new ArgumentNullException(nameof(securityServiceV1));

            _grpcVersionsService = grpcVersionsService ?? throw new ArgumentNullException(nameof(grpcVersionsService));

            // The sequence is copied to a list once, so a lazy or later-changed source can't alter
            // which interceptors wrap the services; a null sequence still throws.
            var interceptorsList = interceptors?.ToList();
            _interceptors = interceptorsList ?? throw new ArgumentNullException(nameof(interceptors));

            // Events can arrive as soon as construction ends, but only OnClusterJoined creates the
            // start timer, so timer-driven start attempts begin only after a join.
            _monitorCluster.ClusterJoined += OnClusterJoined;
            _monitorClientsComponent.MonitorClientsUpdated += OnMonitorClientsUpdated;
            _monitorClientsComponent.MonitorClientsDeleted += OnMonitorClientsDeleted;
            _agentSettingsComponent.OutboundConnectionSettingsUpdated += OnOutboundConnectionSettingsUpdated;
        }

        #endregion


        #region Properties

        private Timer RetryServerStartTimer
        {
            get => _retryServerStartTimer;
            set => _retryServerStartTimer = value;
        }

        public OutboundServerStatus ServerStatus
        {
            get => _serverStatus;
            // Every assignment, even of the same value, pushes a running/not-running flag to the
            // metrics logger, so status should change only through this setter.
            private set
            {
                _serverStatus = value;
                _connectionsMetricsLogger.SetIsGrpcServerAlive(_serverStatus == OutboundServerStatus.Running);
            }
        }

        public event EventHandler<EventArgs> OutboundServerStartFailed
        {
            add => _outboundServerStartFailedHandlers += value;
            remove => _outboundServerStartFailedHandlers -= value;
        }

        private string HostAddress
        {
            get => _hostAddress;
            set => _hostAddress = value;
        }

        private Server Server
        {
            get => _server;
            set => _server = value;
        }

        #endregion


        #region Methods

        private void OnOutboundConnectionSettingsUpdated(object sender, OutboundConnectionSettingsUpdatedEventArgs e)
        {
            // Only enabling has an effect: Change(Zero, period) fires a start attempt immediately
            // and restarts the hourly cycle. Before the first join the timer is null and the
            // update is ignored, and disabling does not stop a running server here.
            if (e.OutboundConnectionAgentConfigurationModel.IsOutboundEnabled)
            {
                RetryServerStartTimer?.Change(TimeSpan.Zero, RetryServerStartTimerPeriod);
            }
        }

        private void OnClusterJoined(object sender, EventArgs e)
        {
            // A second join returns here, so the cipher variable is set and the timer is created
            // only once.
            if (RetryServerStartTimer != null)
            {
                return;
            }

            Log.Info("gRPC server for outbound agent connections was activated");

            // The variable is set before the timer is created, so it is already in place when the
            // first start attempt runs.
            ConfigureCipherSuitesSupportToCompensateForDeprecatedDeviceCommunication();

            // Retry between 'Outbound communication was enabled in config' and 'server started' states
            RetryServerStartTimer = new Timer(OnStartServerTimerElapsed, null, TimeSpan.Zero, RetryServerStartTimerPeriod);
        }

        private void OnMonitorClientsUpdated(object sender, MonitorClientsUpdatedEventArgs e)
        {
            // Events are ignored unless the server is Running.
            if (ServerStatus != OutboundServerStatus.Running)
            {
                return;
            }

            if (IsCurrentMonitorClient(e.NewMonitorClient))
            {
                // Empty and null names are both normalised to null. A change from "" to null
                // therefore counts as no change and causes no restart, while a change from a name
                // to "" does.
                var oldPublicDnsName = string.IsNullOrEmpty(e.OldMonitorClient.PublicDNSName) ? null : e.OldMonitorClient.PublicDNSName;
                var newPublicDnsName = string.IsNullOrEmpty(e.NewMonitorClient.PublicDNSName) ? null : e.NewMonitorClient.PublicDNSName;

                if (oldPublicDnsName != newPublicDnsName)
                {
                    Log.Info($"Public DNS name has changed from '{oldPublicDnsName}' to '{newPublicDnsName}'. Restarting outbound gRPC server ...");

                    // The restart runs on the thread pool, so the event handler returns without
                    // waiting for the lock or the kill.
                    Task.Run(RestartServerAsync);
                }
            }
        }

        private void OnMonitorClientsDeleted(object sender, MonitorClientsDeletedEventArgs e)
        {
            if (ServerStatus != OutboundServerStatus.Running)
            {
                return;
            }

            if (IsCurrentMonitorClient(e.MonitorClient))
            {
                Log.Info("Current monitor client was removed from configuration. Stopping outbound gRPC server ...");

                // The server is stopped, not restarted, and the timer is left running, so later
                // ticks may start it again while outbound communication stays enabled.
                Task.Run(StopServerAsync);
            }
        }

        private bool IsCurrentMonitorClient(ZalriVio.ConfigurationModels.Models.MonitorClients.MonitorClientModel monitorClientModel)
        {
            // Matches the client's ID against this node's ID, ignoring case.
            return string.Equals(monitorClientModel.ClientId, _monitorCluster.LocalNode.ID, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Given the list of preferred services ciphers, this method applies the
        /// GRPC_SSL_CIPHER_SUITES environment variable for the current process and all
        /// future child processes.
        /// </summary>
        private static void ConfigureCipherSuitesSupportToCompensateForDeprecatedDeviceCommunication()
        {
            // this encodes the ciphers in their preferred order
            // These ciphers ensure Secure communication between agent and Console
            string[] preferredTls13Ciphers =
            {
                "TLS_AES_128_GCM_SHA256", //1.3
                "TLS_AES_256_GCM_SHA384", //1.3
                "TLS_CHACHA20_POLY1305_SHA256", //1.3,
                "ECDHE-ECDSA-AES128-GCM-SHA256", //1.2
                "ECDHE-ECDSA-AES256-GCM-SHA384", //1.2
                "ECDHE-RSA-AES128-GCM-SHA256", //1.2
                "ECDHE-RSA-AES256-GCM-SHA384" //1.2
            };
            // This list is appended after the preferred list, so its entry comes last in the order
            // of preference.
            string[] deprecatedDeviceCommunicationCiphers =
            {
                "TLS_ECDHE_RSA_WITH_AES_256_CBC_SHA" // 1.2 in deprecated use on devices that do not support newer SHA algorithm
            };
            // join all the Secure and Deprecated ciphers together into one string
            var combinedCiphers = string.
                Join(":",
                    preferredTls13Ciphers.
                        Concat(
                            deprecatedDeviceCommunicationCiphers).
                        ToArray());

            // the GRPC_SSL_CIPHER_SUITES environment variable lists the names of the cipher suites
            // in order of preference. This environment variable is honored by the native layers of gRPC.
            Environment.SetEnvironmentVariable("GRPC_SSL_CIPHER_SUITES", combinedCiphers);
        }

        /// <summary>
        /// This is the timer path. It takes the lock synchronously, so a tick blocks a thread-pool
        /// thread while a restart or stop holds the lock.
        /// </summary>
        private void StartServer()
        {
            try
            {
                _lock.Wait();

                if (ServerStatus == OutboundServerStatus.Running)
                {
                    Log.Debug("gRPC server for outbound agent connections is already running");
                    return;
                }

                // Null means settings or the flag are absent. Null and false both skip the start,
                // and only true reaches the bind.
                var outboundCommunicationEnabledInUserSettings = _agentSettingsComponent.AgentSettings?.EnableOutboundCommunication;

                if (outboundCommunicationEnabledInUserSettings == null)
                {
                    Log.Warn("Skipping start of gRPC server for outbound agent connections because public configuration is not loaded");
                    return;
                }

                if (outboundCommunicationEnabledInUserSettings.Value == false)
                {
                    Log.Info("Skipping start of gRPC server for outbound agent connections due to disabled outbound communication");
                    return;
                }

                // Binding runs while the lock is held, so a concurrent restart or stop can't see a
                // half-created server.
                TryBindServerToMainNetworkAdapter();
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Binds to the detected address first. Only an IOException from that attempt triggers the
        /// fallback binding; any other failure, including one from the fallback, goes to the outer
        /// catch.
        /// </summary>
        private void TryBindServerToMainNetworkAdapter()
        {
            string ipAddress = null;

            try
            {
                ipAddress = LocalIpAddressDetector.GetLocalIpAddressForMonitor(_monitorCluster.LocalNode, _monitorClientsComponent);
                Log.Info($"Starting gRPC server for outbound agent connections at '{ipAddress}' ...");

                try
                {
                    Server = CreateServer(ipAddress, ipAddress);
                    Server.Start();
                }
                catch (IOException exception)
                {
                    var zeroIpAddress = TryGetIpAddressToUseFromRegistry();
                    Log.Warn($"Failed to start server gRPC server with binding to '{ipAddress}'. Will bind to IP address {zeroIpAddress}", exception);

                    Server = CreateServer(zeroIpAddress, ipAddress);
                    Server.Start();
                }

                // Status and HostAddress change only after Start succeeded, and HostAddress keeps
                // the detected address even after a fallback bind.
                ServerStatus = OutboundServerStatus.Running;
                HostAddress = ipAddress;

                Log.Info($"Started gRPC server for outbound agent connections");
            }
            catch (Exception exception)
            {
                // Listeners are raised before the error is reported. ipAddress is still null here
                // if address detection itself threw.
                ServerStatus = OutboundServerStatus.FailedToStart;
                _outboundServerStartFailedHandlers?.Invoke(this, EventArgs.Empty);

                _outboundConnectionErrorReporter.ReportError("Failed to start gRPC server for outbound connections", ipAddress, exception);
            }
        }

        private Server CreateServer(string address, string realAddress)
        {
            // Both message size limits are raised to int.MaxValue, so payload size is capped only
            // by what fits in an int.
            var options = new List<ChannelOption>
            {
                new ChannelOption("grpc.max_receive_message_length", int.MaxValue),
                new ChannelOption("grpc.max_send_message_length", int.MaxValue)
            };

            var server = new Grpc.Core.Server(options);

            // The port binds to address, but the credentials come from realAddress. This lets the
            // fallback bind elsewhere while keeping credentials for the detected address.
            server.Ports.Add(new ServerPort(address, OutboundConnectionConstants.ServerPortNumber, CreateServerCredentials(realAddress)));

            var serviceDefinitions = new[]
            {
                ZalriVio.Communication.Grpc.v1.AgentCallbackService.BindService(_agentCallbackGrpcServiceV1),
                ZalriVio.Communication.Grpc.v1.BrokerProviderService.BindService(_brokerProviderServiceV1),
                ZalriVio.Communication.Grpc.v1.ConnectionBrokerService.BindService(_connectionBrokerServiceV1),
                ZalriVio.Communication.Grpc.v1.AgentConnectionService.BindService(_agentConnectionServiceV1),
                ZalriVio.Communication.Grpc.v1.AgentOperationsService.BindService(_agentOperationsServiceV1),
                ZalriVio.Communication.Grpc.v1.SecurityService.BindService(_securityServiceV1),
                ZalriVio.Communication.Grpc.VersionsProvider.BindService(_grpcVersionsService)
            };

            foreach (var serviceDefinition in serviceDefinitions)
            {
                // Every service is wrapped with the same full interceptor set.
                server.Services.Add(serviceDefinition.Intercept(_interceptors.ToArray()));
            }

            return server;
        }

        private static string TryGetIpAddressToUseFromRegistry()
        {
            try
            {
                using (var registryKey =
                    Registry.Users.OpenSubKey("S-1-5-20\\Software\\CalnoRix\\ZalriVio\\MonitorSvc"))
                {
                    if (registryKey?.GetValue("IPAddressForGrpcServer", null) is string value)
                    {
                        return value;
                    }
                }
            }
            catch
            {
                // Ignore
            }

            return "0.0.0.0";
        }

        private async Task RestartServerAsync()
        {
            Log.Info("Acquiring gRPC server lock for restart ...");
            // Stop and bind run under one lock hold, so no timer start can slip in between them.
            await _lock.WaitAsync().ConfigureAwait(false);

            try
            {
                await StopServerCoreAsync().ConfigureAwait(false);
                TryBindServerToMainNetworkAdapter();
            }
            finally
            {
                _lock.Release();
            }
        }

        public void Stop()
        {
            // Blocks the caller until the lock is acquired and the stop has finished.
            StopServerAsync().GetAwaiter().GetResult();
        }

        private async Task StopServerAsync()
        {
            Log.Info("Acquiring gRPC server lock for stop ...");
            await _lock.WaitAsync().ConfigureAwait(false);

            try
            {
                await StopServerCoreAsync().ConfigureAwait(false);
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Expects the caller to hold _lock. It does nothing unless the status is Running and a
        /// server exists, and Grpc.Core's KillAsync cancels calls in progress as it shuts down.
        /// </summary>
        private async Task StopServerCoreAsync()
        {
            try
            {
                if (ServerStatus == OutboundServerStatus.Running && Server != null)
                {
                    Log.Info("Stopping gRPC server for outbound agent connections ...");
                    await Server.KillAsync().ConfigureAwait(false);
                }
                else
                {
                    Log.Info("Skipping stop of gRPC server for outbound agent connections since it is not running");
                    return;
                }

                // State is cleared only after the kill succeeds. If KillAsync throws, the status
                // stays Running and the error is reported with the still-set HostAddress.
                Server = null;
                ServerStatus = OutboundServerStatus.Stopped;
                HostAddress = null;

                Log.Info($"Clearing pending callbacks for outbound agent connections");
                // Pending callbacks are cleared only on a successful stop, after the server state
                // has been reset.
                _agentCallbackGrpcServiceV1.ClearPendingCallbacks();

                Log.Info("Stopped gRPC server for outbound agent connections");
            }
            catch (Exception ex)
            {
                _outboundConnectionErrorReporter.ReportError("Failed to stop gRPC server for outbound connections", HostAddress, ex);
            }
        }

        /// <summary>
        /// Runs on a timer thread on each tick, and all checks happen in StartServer.
        /// </summary>
        private void OnStartServerTimerElapsed(object state)
        {
            StartServer();
        }

        #endregion
    }
}
