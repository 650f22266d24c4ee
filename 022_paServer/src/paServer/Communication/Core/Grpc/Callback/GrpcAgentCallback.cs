/*
 * Receives callback requests that a remote service streams to this process over gRPC, runs each
 * one against the local agent service, and posts a result back for each request.
 * GrpcMonitorCallback opens the server stream in Subscribe and reads it on a background task one
 * request at a time. It dispatches each request by callback type and submits a CallbackResult,
 * turning a handler exception into an error result. GrpcMonitorCallbackClient is the outbound
 * half: the agent service receives it as the channel for messages, action updates, snapshots and
 * configuration pulls, each sent as its own gRPC call tagged with the pat, computer name and
 * connection id. The two share a lifecycle: the ExchangeKey callback sets the client's connection
 * id, and both Unsubscribe and an unexpected end of the stream deactivate the client, after which
 * its outbound gRPC calls throw.
 */
using ZalriVio.Communication.Grpc.v1;
using Grpc.Core;
using log4net;
using paServer.Communication.Abstractions;
using paServer.Communication.Abstractions.Exceptions;
using paServer.Communication.Core.Grpc.Callback.DataMapping;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.WCF;
using A;
using FolderTreeSync;
using paServer.Communication.Grpc.Service.Grpc;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace paServer.Communication.Core.Grpc.Callback
{
    /// <summary>
    /// Holds a single subscription: Subscribe replaces the stream call and cancellation source, and
    /// Unsubscribe tears them down. The stream-end handler cancels the source, and all three work
    /// under _subscriptionLock so they never interleave.
    /// </summary>
    internal class GrpcMonitorCallback : IMonitorCallback
    {
        private static readonly ILog Log = LogManager.GetLogger("GrpcMonitorCallback");
        /// <summary>
        /// Used both to open the callback stream and to submit each callback result.
        /// </summary>
        private readonly AgentCallbackService.AgentCallbackServiceClient _agentCallbackServiceClient;
        /// <summary>
        /// Handed to the agent service as the reply channel for most dispatched callbacks; it gets
        /// its connection id from ExchangeKey and is deactivated when the subscription ends.
        /// </summary>
        private readonly GrpcMonitorCallbackClient _grpcMonitorCallbackClient;
        private readonly IAgentService _agentService;
        /// <summary>
        /// When set, each GetBufferedEvents result is held back by this long before it is
        /// submitted; null means no wait.
        /// </summary>
        private readonly TimeSpan? _actionStatusDelay;
        /// <summary>
        /// Guards the stream and token source across Subscribe, Unsubscribe and the completion
        /// handler, which runs as a task continuation on another thread.
        /// </summary>
        private readonly object _subscriptionLock = new object();

        public GrpcMonitorCallback(
            AgentCallbackService.AgentCallbackServiceClient agentCallbackServiceClient,
            GrpcMonitorCallbackClient grpcMonitorCallbackClient,
            IAgentService agentService,
            TimeSpan? actionStatusDelay)
        {
            _agentCallbackServiceClient = agentCallbackServiceClient ?? throw new ArgumentNullException(nameof(agentCallbackServiceClient));
            _grpcMonitorCallbackClient = grpcMonitorCallbackClient ?? throw new ArgumentNullException(nameof(grpcMonitorCallbackClient));
            _agentService = agentService ?? throw new ArgumentNullException(nameof(agentService));
            _actionStatusDelay = actionStatusDelay;
        }

        /// <summary>
        /// Kept so Unsubscribe can dispose the call; its response stream is read by
        /// ProcessCallbacks.
        /// </summary>
        private AsyncServerStreamingCall<MonitorCallbackRequest> MonitorCallbacksStream { get; set; }

        /// <summary>
        /// Non-null while subscribed; the completion handler treats a live, uncancelled source as
        /// the sign that the stream ended on its own rather than through Unsubscribe.
        /// </summary>
        private CancellationTokenSource SubscriptionsCancellationTokenSource { get; set; }

        /// <summary>
        /// Returns as soon as the stream call is opened. Reading happens on a task that is not
        /// awaited, so callbacks are handled on another thread after this returns. pat and
        /// computerName are reused to build metadata for every result submission.
        /// </summary>
        public void Subscribe(string pat, string computerName, string subscriptionId)
        {
            Log.Info("Subscribing to monitor callbacks ...");
            lock (_subscriptionLock)
            {
                // Created before the call so that its token can be handed to the reading loop
                // below.
                SubscriptionsCancellationTokenSource = new CancellationTokenSource();

                var sessionMetadata = GrpcExtensions.CreateMetadata(pat, computerName);
                var subscribeRequest = new SubscribeToMonitorCallbacksRequest
                {
                    SubscriptionId = subscriptionId
                };

                try
                {
                    MonitorCallbacksStream = _agentCallbackServiceClient.SubscribeToMonitorCallbacks(subscribeRequest, sessionMetadata);
                }
                catch (RpcException exception)
                {
                    Log.Warn("gRPC service call SubscribeToMonitorCallbacks has failed", exception);

                    // Callers get the exception returned by ToServiceCallUnavailableException
                    // instead of the raw RpcException, after it has been logged.
                    throw exception.ToServiceCallUnavailableException("SubscribeToMonitorCallbacks");
                }

                // The continuation runs however the loop ends, whether by stream completion,
                // cancellation or a fault, and HandleProcessCallbacksTaskFinished decides whether
                // that end was expected.
                ProcessCallbacks(MonitorCallbacksStream.ResponseStream, pat, computerName, SubscriptionsCancellationTokenSource.Token)
                    .ContinueWith(HandleProcessCallbacksTaskFinished);
            }
        }

        /// <summary>
        /// Tolerates being called when nothing is subscribed or more than once, since the null
        /// checks skip the cancel and dispose steps.
        /// </summary>
        public void Unsubscribe()
        {
            lock (_subscriptionLock)
            {
                if (SubscriptionsCancellationTokenSource != null)
                {
                    if (!SubscriptionsCancellationTokenSource.IsCancellationRequested)
                    {
                        // Cancelling the token stops the pending MoveNext in the reading loop.
                        SubscriptionsCancellationTokenSource.Cancel();
                    }

                    SubscriptionsCancellationTokenSource.Dispose();
                }

                // Nulling the source under the lock makes the completion handler treat the coming
                // end of the loop as intentional and skip its error log.
                SubscriptionsCancellationTokenSource = null;

                MonitorCallbacksStream?.Dispose();
                MonitorCallbacksStream = null;

                // From here on, outbound calls through the client throw, even if the agent service
                // still holds a reference to it.
                _grpcMonitorCallbackClient.Deactivate();
            }
        }

        /// <summary>
        /// Handles requests strictly one after another: the next MoveNext is awaited only after the
        /// previous callback, including its result submission, has finished. A slow handler
        /// therefore delays every later request.
        /// </summary>
        private async Task ProcessCallbacks(IAsyncStreamReader<MonitorCallbackRequest> stream, string pat, string computerName, CancellationToken cancellationToken)
        {
            try
            {
                // MoveNext returns false when the server completes the stream, which ends the loop
                // normally.
                while (await stream.MoveNext(cancellationToken).ConfigureAwait(false))
                {
                    ProcessCallback(stream.Current, pat, computerName);
                }
            }
            catch (RpcException)
            {
                /* no logging required */
            }

            // An RpcException ends the loop quietly and reaches this log line; any other exception
            // skips it and faults the task, and the continuation still runs.
            Log.Info("Leaving monitor callbacks processing loop");
        }

        /// <summary>
        /// Ends by submitting one result for the request. That is the handler's result on success,
        /// or an error result with the same request id and callback type when the handler throws.
        /// </summary>
        private void ProcessCallback(MonitorCallbackRequest request, string pat, string computerName)
        {
            CallbackResult callbackResult;

            try
            {
                Log.Debug($"event_name=ProcessingMonitorCallback callbackType={request.CallbackType} requestId={request.RequestId}");

                var stopwatch = Stopwatch.StartNew();

                callbackResult = ProcessCallbackInternal(request);

                Log.Debug($"event_name=ProcessedMonitorCallback callbackType={request.CallbackType} requestId={request.RequestId} time={stopwatch.ElapsedMilliseconds}");
            }
            catch (Exception exception)
            {
                Log.Error($"event_name=ProcessMonitorCallbackFailed callbackType={request.CallbackType} requestId={request.RequestId}", exception);

                // An exception whose Message is "" or null is still reported with the non-empty
                // text "Internal error".
                var internalError = string.IsNullOrEmpty(exception.Message) ? "Internal error" : exception.Message;

                callbackResult = new CallbackResult
                {
                    RequestId = request.RequestId,
                    CallbackType = request.CallbackType,
                    Error = internalError
                };
            }

            // Metadata is rebuilt for each result from the pat and computer name captured at
            // Subscribe.
            var metadata = GrpcExtensions.CreateMetadata(pat, computerName);

            try
            {
                // A failed submission is only logged, so the reading loop goes on to the next
                // request.
                _agentCallbackServiceClient.SubmitCallbackResult(callbackResult, metadata);
            }
            catch (RpcException exception)
            {
                Log.Error($"event_name=SubmitCallbackResultFailed callbackType={request.CallbackType} requestId={request.RequestId}", exception);
            }
        }

        /// <summary>
        /// Maps each callback type to one agent service call and converts its return value into a
        /// CallbackResult keyed by the request id. Most handlers pass _grpcMonitorCallbackClient so
        /// that anything the agent sends back goes out through this connection's client.
        /// </summary>
        private CallbackResult ProcessCallbackInternal(MonitorCallbackRequest request)
        {
            switch (request.CallbackType)
            {
                case CallbackType.IsAlive:
                    return GrpcCallbackResultMap.Create(request.RequestId);

                case CallbackType.GetAgentInfo:
                    var agentInfo = _agentService.GetAgentInfo();
                    return GrpcCallbackResultMap.Create(agentInfo, request.RequestId);

                case CallbackType.ExchangeKey:
                    // The connection id is stored on the client before the key exchange so that
                    // outbound calls made during or after it carry the id; ConnectionId throws
                    // while it is unset.
                    var connectionId = request.ExchangeKeyRequestData.ConnectionId.FromGrpcString();
                    _grpcMonitorCallbackClient.SetConnectionId(connectionId);
                    var exchangeKeyRequest = request.ExchangeKeyRequestData.Map();
                    var exchangeKeyInfo = _agentService.ExchangeKey(exchangeKeyRequest, _grpcMonitorCallbackClient);
                    return GrpcCallbackResultMap.Create(exchangeKeyInfo, request.RequestId);

                case CallbackType.Register:
                    var registerRequest = request.RegisterRequestData.Map();
                    var registerResponse = _agentService.Register(registerRequest, _grpcMonitorCallbackClient, true);
                    return GrpcCallbackResultMap.Create(registerResponse, request.RequestId);

                case CallbackType.UnRegister:
                    _agentService.UnRegister(_grpcMonitorCallbackClient);
                    return GrpcCallbackResultMap.CreateForUnregister(request.RequestId);

                case CallbackType.SetAgentConfig:
                    var eventLogSetting = request.SetAgentConfigRequestData.Map();
                    _agentService.SetAgentConfig(eventLogSetting, _grpcMonitorCallbackClient);
                    return GrpcCallbackResultMap.CreateForSetAgentConfig(request.RequestId);

                case CallbackType.GetBufferedEvents:
                    var getBufferedEventsRequest = request.GetBufferedEventsRequestData.Map();
                    var events = _agentService.GetBufferedEvents(getBufferedEventsRequest, _grpcMonitorCallbackClient);
                    var result = GrpcCallbackResultMap.Create(events, request.RequestId, request.GetBufferedEventsRequestData.SupportsResponseBytes);
                    // The delay comes after the result is built but before ProcessCallback submits
                    // it, so both this response and every later callback wait for
                    // _actionStatusDelay.
                    WaitIfActionStatusDelaySet();
                    return result;

                case CallbackType.GetServiceStatus:
                    var serviceName = request.GetServiceStatusData.ServiceName;
                    var serviceStatus = _agentService.GetServiceStatus(new GetServiceStatusRequest { ServiceName = serviceName });
                    return GrpcCallbackResultMap.Create(serviceStatus, request.RequestId);

                case CallbackType.StartReceiving:
                    _agentService.StartReceiving(_grpcMonitorCallbackClient);                    
                    return GrpcCallbackResultMap.CreateForStartReceiving(request.RequestId);

                case CallbackType.SetLoadTimeMonitoringConfig:
                    var loadTimeMonitoringConfig = request.SetLoadTimeMonitoringConfigRequestData.Map();
                    _agentService.SetLoadTimeMonitoringConfig(loadTimeMonitoringConfig, _grpcMonitorCallbackClient);
                    return GrpcCallbackResultMap.CreateForSetLoadTimeMonitoringConfig(request.RequestId);

                case CallbackType.SetClientMetricsSettings:
                    var clientMetricsSetting = request.SetClientMetricsSettingsRequestData.Map();
                    _agentService.SetClientMetricsSettings(clientMetricsSetting);
                    return GrpcCallbackResultMap.CreateForSetClientMetricsSettings(request.RequestId);

                case CallbackType.ChangeAgentConnectionOptions:
                    var connectionOptionsRequest = request.ChangeAgentConnectionOptionsRequestData.Map();                    
                    var changeAgentConnectionOptionsResult = _agentService.ChangeAgentConnectionOptions(connectionOptionsRequest, _grpcMonitorCallbackClient);                    
                    return GrpcCallbackResultMap.Create(changeAgentConnectionOptionsResult, request.RequestId);

                case CallbackType.HasCustomInstruction:
                    var instructionId = request.HasCustomInstructionRequestData.InstructionId.FromGrpcString();
                    var hasCustomInstruction = _agentService.HasCustomInstruction(instructionId, _grpcMonitorCallbackClient);
                    return GrpcCallbackResultMap.Create(hasCustomInstruction, request.RequestId);

                case CallbackType.AddCustomInstruction:
                    var instruction = request.AddCustomInstructionRequestData.ToInstructionInfo();
                    _agentService.AddCustomInstruction(instruction, _grpcMonitorCallbackClient);
                    return GrpcCallbackResultMap.CreateForAddCustomInstruction(request.RequestId);

                case CallbackType.ProcessActionRequest:
                    paAction requestAction = request.ProcessActionRequestData.ToInstructionAction();                    
                    _agentService.ProcessActionRequest(requestAction, _grpcMonitorCallbackClient);
                    return GrpcCallbackResultMap.CreateForProcessActionRequest(request.RequestId);

                case CallbackType.PostActionMessage:
                    paAction responseAction = request.PostActionMessageRequestData.ToInstructionAction();
                    _agentService.PostActionMessage(responseAction, _grpcMonitorCallbackClient);
                    return GrpcCallbackResultMap.CreateForPostActionMessage(request.RequestId);

                case CallbackType.NotifyOnNewBranchNameVersion:
                    var notifyOnNewBranchNameVersionRequest = request.NotifyOnNewBranchNameVersionRequestData.Map();
                    var notifyOnNewBranchNameVersionResponse = _agentService.NotifyOnNewBranchNameVersion(notifyOnNewBranchNameVersionRequest, _grpcMonitorCallbackClient);
                    return GrpcCallbackResultMap.Create(notifyOnNewBranchNameVersionResponse, request.RequestId);

                case CallbackType.SendNewBranchNameVersion:
                    var sendNewBranchNameVersionRequest = request.SetNewBranchNameVersionRequestData.Map();
                    _agentService.SendNewBranchNameVersion(sendNewBranchNameVersionRequest, _grpcMonitorCallbackClient);
                    return GrpcCallbackResultMap.CreateForSendNewBranchNameVersion(request.RequestId);

                case CallbackType.ConnectOutboundExtension:
                    var extensionId = request.ConnectOutboundExtensionRequestData.ExtensionId.FromGrpcString();
                    var monitorAddress = request.ConnectOutboundExtensionRequestData.MonitorAddress.FromGrpcString();
                    var connectOutboundExtensionResult = _agentService.ConnectOutboundExtension(extensionId, monitorAddress, _grpcMonitorCallbackClient);
                    return GrpcCallbackResultMap.Create(connectOutboundExtensionResult, request.RequestId);
            }

            // Reached for any callback type without a case; ProcessCallback turns this exception
            // into an error result whose text names the unsupported type.
            throw new NotSupportedException($"Callback type is not supported: {request.CallbackType}");
        }

        private void WaitIfActionStatusDelaySet()
        {
            if (_actionStatusDelay.HasValue)
            {
                // Thread.Sleep blocks the thread running the reading loop rather than yielding it.
                Thread.Sleep(_actionStatusDelay.Value);
            }
        }

        /// <summary>
        /// Runs when the reading task finishes for any reason. A null source means Unsubscribe
        /// already ran, and a cancelled one means the end was already handled. Otherwise the stream
        /// ended unexpectedly. The source is not disposed or nulled here, so a later Unsubscribe
        /// still does its full cleanup.
        /// </summary>
        private void HandleProcessCallbacksTaskFinished(Task task)
        {
            lock (_subscriptionLock)
            {
                if (SubscriptionsCancellationTokenSource != null && !SubscriptionsCancellationTokenSource.IsCancellationRequested)
                {
                    Log.Error($"event_name=MonitorCallbackStreamUnexpectedlyEnded connectionId={_grpcMonitorCallbackClient.ConnectionId} monitorAddress={_grpcMonitorCallbackClient.MonitorAddress}");

                    // Cancelling marks this end as handled, so the check above fails on any later
                    // run, and Unsubscribe skips its own Cancel.
                    SubscriptionsCancellationTokenSource.Cancel();

                    _grpcMonitorCallbackClient.Deactivate();
                }
            }
        }
    }

    /// <summary>
    /// Sends agent-side data back to the server over separate unary calls. Every outgoing call goes
    /// through MakeCallWithResult, which checks deactivation, requires a connection id and converts
    /// gRPC failures.
    /// </summary>
    internal class GrpcMonitorCallbackClient : IpaClientCallBack, IOutboundConnection
    {
        private static readonly ILog Log = LogManager.GetLogger("GrpcMonitorCallbackClient");
        private readonly AgentOperationsService.AgentOperationsServiceClient _agentOperationsServiceClient;
        private readonly string _pat;
        private readonly string _computerName;
        /// <summary>
        /// Not readonly: set later by the ExchangeKey callback, unlike the identity fields fixed at
        /// construction.
        /// </summary>
        private string _connectionId;
        private readonly string _monitorAddress;
        /// <summary>
        /// Only ever set to true in this class, so a deactivated client stays deactivated.
        /// </summary>
        private bool _isDeactivated;

        public GrpcMonitorCallbackClient(
            AgentOperationsService.AgentOperationsServiceClient agentOperationsServiceClient, 
            string pat, 
            string computerName,
            string monitorAddress)
        {
            _agentOperationsServiceClient = agentOperationsServiceClient ?? throw new ArgumentNullException(nameof(agentOperationsServiceClient));
            _pat = pat ?? throw new ArgumentNullException(nameof(pat));
            _computerName = computerName ?? throw new ArgumentNullException(nameof(computerName));
            _monitorAddress = monitorAddress ?? throw new ArgumentNullException(nameof(monitorAddress));
        }

        /// <summary>
        /// Read on every outbound call; it throws InvalidOperationException while null or empty, so
        /// calls made before ExchangeKey fail without reaching the network.
        /// </summary>
        public string ConnectionId
        {
            get
            {
                if (string.IsNullOrEmpty(_connectionId))
                {
                    throw new InvalidOperationException("Connection id for callback client is not set");
                }

                return _connectionId;
            }
            private set { _connectionId = value; }
        }

        public string MonitorAddress
        {
            get { return _monitorAddress; }
        }

        private bool IsDeactivated
        {
            get { return _isDeactivated; }
            set { _isDeactivated = value; }
        }

        /// <summary>
        /// Accepts null or empty, but the getter then keeps throwing.
        /// </summary>
        public void SetConnectionId(string connectionId)
        {
            ConnectionId = connectionId;
        }

        /// <summary>
        /// The service's reply is ignored; only failures surface, as exceptions.
        /// </summary>
        public void RecieveServerMessage(paServerMessage message)
        {
            var messageData = message.ToAgentMessage();

            MakeCallWithResult(metadata => _agentOperationsServiceClient.SubmitAgentMessage(messageData, metadata), "SubmitAgentMessage");
        }

        /// <summary>
        /// A synchronous round trip: the service's reply is converted back into a server message
        /// for the caller.
        /// </summary>
        public paServerMessage QueryCallback(paServerMessage message)
        {
            var messageData = message.ToAgentMessage();

            var response = MakeCallWithResult(metadata => _agentOperationsServiceClient.SubmitQueryMessage(messageData, metadata), "SubmitQueryMessage");

            return response.ToServerMessage();
        }

        public void ReciveActionStatus(paAction oActionResponse)
        {
            var actionData = oActionResponse.ToGrpcActionData();

            MakeCallWithResult(metadata => _agentOperationsServiceClient.SubmitActionStatus(actionData, metadata), "SubmitActionStatus");
        }

        public void ReciveActionMessage(paAction oActionMessage)
        {
            var actionData = oActionMessage.ToGrpcActionData();

            MakeCallWithResult(metadata => _agentOperationsServiceClient.SubmitActionMessage(actionData, metadata), "SubmitActionMessage");
        }

        public void GetComputerSnapshot(ComputerSnapshot snapshot)
        {
            var snapshotData = snapshot.ToGrpc();

            MakeCallWithResult(metadata => _agentOperationsServiceClient.SubmitComputerSnapshot(snapshotData, metadata), "SubmitComputerSnapshot");
        }

        public void GetRecordsEvents(RecordEventCollection eventsCollection)
        {
            var eventsData = eventsCollection.ToGrpc();

            MakeCallWithResult(metadata => _agentOperationsServiceClient.SubmitRecordEvents(eventsData, metadata), "SubmitRecordEvents");
        }

        /// <summary>
        /// ToList forces the lazy Select here, so each module update is converted and any mapping
        /// error surfaces inside this method.
        /// </summary>
        public List<AgentConfigurationUpdateModule> PullAgentConfigurations(AgentConfigurationLatestUpdateModule latestUpdates)
        {
            var latestUpdatesData = latestUpdates.ToLatestUpdateModuleData();

            var response = MakeCallWithResult(metadata => _agentOperationsServiceClient.GetAgentConfigurations(latestUpdatesData, metadata), "GetAgentConfigurations");

            var configurations = response.ModuleUpdates.Select(it => it.ToAgentConfigurationUpdateModule());

            return configurations.ToList();
        }

        /// <summary>
        /// Returns false when the call fails with ServiceCallFailedException. An
        /// InvalidOperationException from a deactivated client or an unset connection id is not
        /// caught and propagates.
        /// </summary>
        public bool IsAlive()
        {
            try
            {
                var response = MakeCallWithResult(metadata => _agentOperationsServiceClient.IsAlive(new Google.Protobuf.WellKnownTypes.Empty(), metadata), nameof(IsAlive));

                return response.IsAlive;
            }
            catch (ServiceCallFailedException)
            {
                return false;
            }
        }

        /// <summary>
        /// A ServiceCallFailedException becomes a response with Success set to false instead of an
        /// exception; other exceptions, including mapping errors, propagate.
        /// </summary>
        public CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure.UploadAgentDataResponse UploadAgentDataRequest(CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure.UploadAgentDataMessage message)
        {
            try
            {
                var requestData = message.ToGrpcRequest();

                var responseData = MakeCallWithResult(metadata => _agentOperationsServiceClient.UploadAgentData(requestData, metadata), "UploadAgentData");

                return responseData.ToDataResponse();
            }
            catch (ServiceCallFailedException)
            {
                return new CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure.UploadAgentDataResponse { Success = false };
            }
        }

        /// <summary>
        /// Makes no gRPC call and returns an unsuccessful response with a fixed error message every
        /// time.
        /// </summary>
        public CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure.TelemetryReportResponse SubmitTelemetryReport(CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure.TelemetryReport report)
        {
            return new CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure.TelemetryReportResponse
            {
                Success = false,
                ErrorMessage = "gRPC callback does not support telemetry reporting"
            };
        }

        /// <summary>
        /// Checks deactivation and builds metadata from the pat, computer name and connection id
        /// before invoking callFunc, and times the call for the debug log.
        /// </summary>
        private TResult MakeCallWithResult<TResult>(Func<Metadata, TResult> callFunc, string callName)
        {
            try
            {
                // Thrown inside the try but not matched by the RpcException catch, so it reaches
                // the caller unconverted.
                if (IsDeactivated)
                {
                    throw new InvalidOperationException("GrpcMonitorCallbackClient is deactivated");
                }

                var metadata = TodoHelper.CreateWithConnectionIdMetadata(_pat, _computerName, ConnectionId);

                Log.Debug("event_name=InvokingMonitorCallback call=" + callName);

                var stopwatch = Stopwatch.StartNew();

                var result = callFunc(metadata);

                Log.Debug($"event_name=InvokedMonitorCallback call={callName} time={stopwatch.ElapsedMilliseconds}");

                return result;
            }
            catch (RpcException exception)
            {
                Log.Warn("gRPC service call " + callName + " has failed", exception);

                // Only RpcException is converted; exceptions from ConnectionId or from mapping
                // inside callFunc pass through unchanged.
                throw exception.ToServiceCallUnavailableException(callName);
            }
        }

        /// <summary>
        /// Called by GrpcMonitorCallback when the subscription ends; nothing in this class reverses
        /// it.
        /// </summary>
        public void Deactivate()
        {
            IsDeactivated = true;
        }
    }
}
