/*
 * Runs the TLS gRPC server that outbound agents connect to, and keeps it in step with cluster
 * membership, monitor-client configuration and agent settings. Joining the cluster sets the gRPC
 * cipher-suite environment variable and creates an hourly timer whose callback calls Start. A
 * settings update that enables outbound makes that timer fire at once. Start, restart and stop all
 * take one single-slot semaphore, so only one of them changes Server, ServerStatus and HostAddress
 * at a time. A start binds to the node's address, falls back to a registry-configured or wildcard
 * IP on IOException, and wraps each of the seven services in the shared interceptors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.Communication.Grpc;
using ZalriVio.Communication.Grpc.v1;
using Grpc.Core;
using Grpc.Core.Interceptors;
using log4net;
using Microsoft.Win32;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Communication;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Events;

namespace FolderTreeSync
{
   /// <summary>
   /// Reports ServerStatus to callers and raises OutboundServerStartFailed when a start attempt
   /// throws.
   /// </summary>
   internal class OutboundGrpcServerHost : IOutboundAgentServerStatusProvider
   {
      private static readonly ILog Logger = LogManager.GetLogger("OutboundAgentGrpcServer");

      /// <summary>
      /// Period of the retry timer: after a failed or skipped start, the next attempt comes one
      /// hour later unless a settings update fires the timer sooner.
      /// </summary>
      private static readonly TimeSpan s_DefaultRetryInterval = TimeSpan.FromHours(1);

      private readonly MonitorCluster _monitorCluster;

      private readonly ICertificateProvider _certificateProvider;

      private readonly IMonitorClientsComponent _monitorClientsComponent;

      private readonly IAgentSettingsComponent _agentSettingsComponent;

      private readonly IOperationFailureLogger _outboundConnectionErrorReporter;

      private readonly IConnectionsMetricsLogger _connectionsMetricsLogger;

      private readonly AgentCallbackGrpcService _agentCallbackGrpcServiceV1;

      private readonly BrokerProviderGrpcService _brokerProviderServiceV1;

      private readonly ConnectionBrokerHandler _connectionBrokerServiceV1;

      private readonly AgentConnectionServer _agentConnectionServiceV1;

      private readonly AgentOperationsHandler _agentOperationsServiceV1;

      private readonly SecurityHandler _securityServiceV1;

      private readonly ServiceVersionsProvider _grpcVersionsService;

      private readonly IReadOnlyCollection<Interceptor> _interceptors;

      /// <summary>
      /// Count of 1 serialises Start, RestartServerAsync and StopServerAsync. StartInternal and
      /// StopInternalAsync expect the caller to hold it and must not take it again.
      /// </summary>
      private readonly SemaphoreSlim _serverManagementSemaphore = new SemaphoreSlim(1, 1);

      /// <summary>
      /// Stays null until OnClusterJoined runs, so a settings update before then has no timer to
      /// fire.
      /// </summary>
      private Timer RetryServerStartTimer { get; set; }

      public OutboundServerStatus ServerStatus
      {
         get => _serverStatus;
         // Every assignment pushes the running flag to the metrics logger, so status changes must
         // go through this setter rather than the field.
         private set
         {
            _serverStatus = value;
            _connectionsMetricsLogger.SetIsGrpcServerAlive(_serverStatus == OutboundServerStatus.Running);
         }
      }
      private OutboundServerStatus _serverStatus;

      /// <summary>
      /// Raised from StartInternal on whichever thread made the attempt, either the timer thread or
      /// a restart task.
      /// </summary>
      public event EventHandler<EventArgs> OutboundServerStartFailed;

      /// <summary>
      /// Set only after a successful start and cleared on stop; used as the address in stop-failure
      /// reports.
      /// </summary>
      private string HostAddress { get; set; }

      private Server Server { get; set; }

      public OutboundGrpcServerHost(
            MonitorCluster monitorCluster,
            ICertificateProvider certificateProvider,
            IMonitorClientsComponent monitorClientsComponent,
            IAgentSettingsComponent agentSettingsComponent,
            IOperationFailureLogger outboundConnectionErrorReporter,
            IConnectionsMetricsLogger connectionsMetricsLogger,
            AgentCallbackGrpcService agentCallbackGrpcServiceV1,
            BrokerProviderGrpcService brokerProviderServiceV1,
            ConnectionBrokerHandler connectionBrokerServiceV1,
            AgentConnectionServer agentConnectionServiceV1,
            AgentOperationsHandler agentOperationsServiceV1,
            SecurityHandler securityServiceV1,
            ServiceVersionsProvider grpcVersionsService,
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
         // The sequence is copied into a list once; a null argument throws like the others.
         _interceptors = interceptors?.ToList() ?? throw new ArgumentNullException(nameof(interceptors));

         monitorCluster.ClusterJoined += OnClusterJoined;

         _monitorClientsComponent.MonitorClientsUpdated += OnMonitorClientsUpdated;
         _monitorClientsComponent.MonitorClientsDeleted += OnMonitorClientsDeleted;

         _agentSettingsComponent.OutboundConnectionSettingsUpdated += OnOutboundConnectionSettingsUpdated;
      }

      private void OnOutboundConnectionSettingsUpdated(
            object sender,
            OutboundConnectionSettingsUpdatedEventArgs e)
      {
         // A due time of zero runs the timer callback now and restarts the hourly period.
         // Disabling outbound does nothing here, so a running server is not stopped by this
         // handler.
         if (e.OutboundConnectionAgentConfigurationModel.IsOutboundEnabled)
            RetryServerStartTimer?.Change(TimeSpan.Zero, s_DefaultRetryInterval);
      }

      private void OnClusterJoined(object sender, EventArgs e)
      {
         // Once the timer exists, later joins are ignored, so the environment variable and timer
         // are set only once.
         if (RetryServerStartTimer != null)
            return;

         Logger.Info("gRPC server for outbound agent connections was activated");

         // Runs before the timer is created, so the cipher list is in place before this class
         // creates any server.
         SetCiphersSuite();

         // The first Start attempt runs at once on a thread-pool thread and then every hour. Start
         // returns early when the server is running, so later ticks only matter after a failed or
         // skipped start or a stop.
         RetryServerStartTimer = new Timer(OnRetryServerStartTimerFire, null, TimeSpan.Zero, s_DefaultRetryInterval);
      }

      private void OnMonitorClientsUpdated(object sender, MonitorClientsUpdatedEventArgs e)
      {
         // When the server is not running, nothing is restarted here; the next timer tick starts
         // it with the current configuration.
         if (ServerStatus != OutboundServerStatus.Running)
            return;

         if (CheckIfTargetMonitorClient(e.NewMonitorClient))
         {
            // Empty names are normalised to null so that a change between "" and null does not
            // count. Example: old "host1", new "host2" gives a restart; old "", new null gives
            // none.
            var prevPublicDnsName = !string.IsNullOrEmpty(e.OldMonitorClient.PublicDNSName) ? e.OldMonitorClient.PublicDNSName : null;
            var newPublicDnsName = !string.IsNullOrEmpty(e.NewMonitorClient.PublicDNSName) ? e.NewMonitorClient.PublicDNSName : null;

            if (!Equals(prevPublicDnsName, newPublicDnsName))
            {
               Logger.Info($"Public DNS name has changed from '{prevPublicDnsName}' to '{newPublicDnsName}'. Restarting outbound gRPC server ...");
               // The restart runs on the thread pool so the event handler does not block on the
               // semaphore. Start failures are caught inside StartInternal.
               Task.Run(RestartServerAsync);
            }
         }
      }

      private void OnMonitorClientsDeleted(object sender, MonitorClientsDeletedEventArgs e)
      {
         if (ServerStatus != OutboundServerStatus.Running)
            return;

         if (CheckIfTargetMonitorClient(e.MonitorClient))
         {
            Logger.Info("Current monitor client was removed from configuration. Stopping outbound gRPC server ...");
            // Only stops the server. Start checks only the outbound setting, so the next timer
            // tick tries to start it again.
            var stopTask = Task.Run(StopServerAsync);
         }
      }

      private bool CheckIfTargetMonitorClient(MonitorClientModel monitorClientModel)
      {
         // Matches the client's ID against the local node's ID, ignoring case.
         return string.Equals(monitorClientModel.ClientId, _monitorCluster.LocalNode.ID, StringComparison.OrdinalIgnoreCase);
      }

      private static void SetCiphersSuite()
      {
         var tls13CipherSuites = new[]
         {
            // In TLS 1.3, cipher suites don't specify the kx and auth algorithms,
            // only the cipher and hash algorithms.
            "TLS_AES_128_GCM_SHA256",
            "TLS_AES_256_GCM_SHA384",
            "TLS_CHACHA20_POLY1305_SHA256",

            // For TLS < 1.3 the cipher suites list kx, cipher and hash algorithms,
            // but not the signing method used in the auth.

            // ECDHE key exchange with ECDSA auth
            "ECDHE-ECDSA-AES128-GCM-SHA256",
            "ECDHE-ECDSA-AES256-GCM-SHA384",

            // ECDHE key exchange with RSA auth
            "ECDHE-RSA-AES128-GCM-SHA256",
            "ECDHE-RSA-AES256-GCM-SHA384"
         };

         var tls12CipherSuites = new[] { "TLS_ECDHE_RSA_WITH_AES_256_CBC_SHA" };

         // The names are joined with colons into one string, in this order: the TLS 1.3 names,
         // then the ECDHE suites, with the single CBC suite last. gRPC's native core reads this
         // variable for its TLS cipher list.
         var suitesString = string.Join(":", tls13CipherSuites.Concat(tls12CipherSuites).ToArray());
         Environment.SetEnvironmentVariable("GRPC_SSL_CIPHER_SUITES", suitesString);
      }

      private void Start()
      {
         try
         {
            // This is a blocking wait because the timer callback that calls Start is synchronous.
            _serverManagementSemaphore.Wait();

            if (ServerStatus == OutboundServerStatus.Running)
            {
               Logger.Debug("gRPC server for outbound agent connections is already running");
               return;
            }

            // "!= true" treats missing settings and a null flag the same as disabled.
            if (_agentSettingsComponent.AgentSettings?.EnableOutboundCommunication != true)
            {
               Logger.Info("Skipping start of gRPC server for outbound agent connections due to disabled outbound communication");
               return;
            }

            StartInternal();
         }
         finally
         {
            _serverManagementSemaphore.Release();
         }
      }

      private void StartInternal()
      {
         string serverHostAddress = null;

         try
         {
            // This address serves both as the first bind address and as the host name for
            // certificate lookup.
            serverHostAddress = ClusterNodeExtensions.GetNodeAddress(_monitorCluster.LocalNode, _monitorClientsComponent);

            Logger.Info($"Starting gRPC server for outbound agent connections at '{serverHostAddress}' ...");

            try
            {
               Server = CreateServer(serverHostAddress, serverHostAddress);
               Server.Start();
            }
            catch (IOException ex)
            {
               // Reached when binding to the host name fails. The fallback IP comes from the
               // registry or is the wildcard 0.0.0.0. The certificate is still chosen by
               // serverHostAddress, so clients see the same certificate name.
               var ipAddress = TryGetIpAddressForGrpcServerFromRegistry();
               Logger.Warn($"Failed to start server gRPC server with binding to '{serverHostAddress}'. Will bind to IP address {ipAddress}", ex);

               Server = CreateServer(ipAddress, serverHostAddress);
               Server.Start();
            }

            // Status and address are set only after Start succeeds. Any exception, including one
            // from the fallback attempt, goes to the catch below.
            ServerStatus = OutboundServerStatus.Running;
            HostAddress = serverHostAddress;
            Logger.Info("Started gRPC server for outbound agent connections");
         }
         catch (Exception ex)
         {
            // The event is raised before the failure is logged. The logged address is null if
            // GetNodeAddress threw.
            ServerStatus = OutboundServerStatus.FailedToStart;
            OutboundServerStartFailed?.Invoke(this, EventArgs.Empty);
            _outboundConnectionErrorReporter.LogOperationFailure("Failed to start gRPC server for outbound connections", serverHostAddress, ex);
         }
      }

      private Server CreateServer(string bindToAddress, string connectionHostAddress)
      {
         // Both message size limits are raised to int.MaxValue, which lifts gRPC's default receive
         // limit.
         var server = new Server(new List<ChannelOption>
         {
            new ChannelOption(ChannelOptions.MaxReceiveMessageLength, int.MaxValue),
            new ChannelOption(ChannelOptions.MaxSendMessageLength, int.MaxValue),
         })
         {
            // There is one TLS port, on the fixed port number from OutboundConnectionConstants.
            Ports = { new ServerPort(bindToAddress, OutboundConnectionConstants.ServerPortNumber, CreateServerCredentials(connectionHostAddress)) }
         };

         var servicesToBind = new[]
         {
            AgentCallbackService.BindService(_agentCallbackGrpcServiceV1),
            BrokerProviderService.BindService(_brokerProviderServiceV1),
            ConnectionBrokerService.BindService(_connectionBrokerServiceV1),
            AgentConnectionService.BindService(_agentConnectionServiceV1),
            AgentOperationsService.BindService(_agentOperationsServiceV1),
            SecurityService.BindService(_securityServiceV1),
            VersionsProvider.BindService(_grpcVersionsService),
         };

         foreach (var service in servicesToBind)
         {
            // Every service is wrapped in the same interceptor set, taken from the list copied in
            // the constructor.
            var newService = service.Intercept(_interceptors.ToArray());
            server.Services.Add(newService);
         }

         return server;
      }

      private ServerCredentials CreateServerCredentials(string hostAddress)
      {
         // The key pair is looked up by host name. Any exception propagates through CreateServer
         // into StartInternal's handling.
         var certificateKeyPair = _certificateProvider.LoadCertificatePair(hostAddress);

         var serverCertificate = new SslServerCredentials(new List<KeyCertificatePair> { certificateKeyPair });
         return serverCertificate;
      }

      private static string TryGetIpAddressForGrpcServerFromRegistry()
      {
         try
         {
            // S-1-5-20 is the well-known NetworkService account, so the value is read from that
            // account's hive.
            using (var valueNameReader = Registry.Users.OpenSubKey(@"S-1-5-20\Software\ExampleVendor\ZalriVio\MonitorSvc"))
            {
               // Only a string value is used; a missing key or a non-string value falls through to
               // the wildcard.
               if (valueNameReader?.GetValue("IPAddressForGrpcServer") is string registryValue)
                  return registryValue;
            }
         }
         catch
         {
         }

         return IPAddress.Any.ToString();
      }

      private async Task RestartServerAsync()
      {
         try
         {
            Logger.Info("Acquiring gRPC server lock for restart ...");
            // The lock is held across both stop and start, so a timer-driven Start cannot run in
            // between.
            await _serverManagementSemaphore.WaitAsync();

            await StopInternalAsync();
            StartInternal();
         }
         finally
         {
            _serverManagementSemaphore.Release();
         }
      }

      public void Stop()
      {
         // The public synchronous entry point blocks until the stop completes. The retry timer is
         // left running, so a later tick calls Start again if outbound is still enabled.
         StopServerAsync().GetAwaiter().GetResult();
      }

      private async Task StopServerAsync()
      {
         try
         {
            Logger.Info("Acquiring gRPC server lock for stop ...");
            await _serverManagementSemaphore.WaitAsync();

            await StopInternalAsync();
         }
         finally
         {
            _serverManagementSemaphore.Release();
         }
      }

      private async Task StopInternalAsync()
      {
         try
         {
            // Stopping is a no-op unless a server exists and its status is Running.
            if (ServerStatus != OutboundServerStatus.Running || Server == null)
            {
               Logger.Info("Skipping stop of gRPC server for outbound agent connections since it is not running");
               return;
            }

            Logger.Info("Stopping gRPC server for outbound agent connections ...");

            // KillAsync cancels in-flight calls instead of waiting for them to finish.
            await Server.KillAsync();
            Server = null;
            ServerStatus = OutboundServerStatus.Stopped;
            HostAddress = null;

            Logger.Info("Clearing pending callbacks for outbound agent connections");
            // Pending callback results are flushed only after the server is gone and the state is
            // reset.
            _agentCallbackGrpcServiceV1.FlushPendingResults();

            Logger.Info("Stopped gRPC server for outbound agent connections");
         }
         catch (Exception ex)
         {
            // Errors are logged, not thrown, so RestartServerAsync still goes on to StartInternal.
            // If KillAsync threw, ServerStatus remains Running.
            _outboundConnectionErrorReporter.LogOperationFailure("Failed to stop gRPC server for outbound connections", HostAddress, ex);
         }
      }

      private void OnRetryServerStartTimerFire(object sender)
      {
         // The timer's state argument is ignored; each tick is simply one Start attempt.
         Start();
      }
   }
}
