/*
 * Lets agents answer requests sent to them over gRPC, and routes each answer by request id to one
 * shared CallbackResultsProvider. An agent first calls SubscribeToMonitorCallbacks: its response
 * stream and cancellation token are wrapped in a GrpcAgentCallback, which is registered with the
 * connection service under the subscription id. The agent later calls SubmitCallbackResult for
 * each request. An agent-side error becomes SetException2 with a message, and any other result is
 * turned into a typed value by HandleCallbackResult according to CallbackType. Failures are
 * rethrown as RpcException, and FlushPendingResults hands off to the provider's CancelAll.
 */
using ZalriVio.Communication.Grpc.v1;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using log4net;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Communication.DataContracts;
using System;
using CallbackResult = ZalriVio.Communication.Grpc.v1.CallbackResult;
using SubscribeToMonitorCallbacksRequest = ZalriVio.Communication.Grpc.v1.SubscribeToMonitorCallbacksRequest;

namespace FolderTreeSync
{
    /// <summary>
    /// Represents the Callback service that will be operated by agents to return their results
    /// </summary>
    internal class AgentCallbackGrpcService : AgentCallbackService.AgentCallbackServiceBase
    {
        /// <summary>
        /// The same provider instance goes into every GrpcAgentCallback built on subscribe, and it
        /// receives every submitted result keyed by RequestId, so both halves of the round trip
        /// meet here.
        /// </summary>
        private readonly CallbackResultsProvider _callbackResultsProvider;
        private readonly IAgentConnectionService _agentConnectionService;

        public AgentCallbackGrpcService(CallbackResultsProvider callbackResultsProvider, IAgentConnectionService outboundConnectionsManager)
        {
            _callbackResultsProvider = callbackResultsProvider ?? throw new ArgumentNullException(nameof(callbackResultsProvider));

            var connectionService = outboundConnectionsManager;
            // The provider was already null-checked and assigned above, so a null manager throws
            // with that field set but with _agentConnectionService left unassigned.
            if (outboundConnectionsManager == null)
            {
                throw new ArgumentNullException(nameof(outboundConnectionsManager));
            }

            _agentConnectionService = connectionService;
        }

        /// <summary>
        ///     Gets the logger.
        /// </summary>
        /// <value>The logger.</value>
        private static readonly ILog Log = LogManager.GetLogger("AgentCallbackGrpcServiceV1");

        /// <summary>
        /// In gRPC a server-streaming call ends when this task completes, so responseStream can be
        /// written to only while the awaited RegisterAgentCallback has not finished.
        /// </summary>
        public override async System.Threading.Tasks.Task SubscribeToMonitorCallbacks(SubscribeToMonitorCallbacksRequest request, IServerStreamWriter<MonitorCallbackRequest> responseStream,
            ServerCallContext context)
        {
            try
            {
                var callback = new GrpcAgentCallback(_callbackResultsProvider, responseStream, context.CancellationToken);
                await _agentConnectionService.RegisterAgentCallback(request.SubscriptionId, callback);
            }
            catch (Exception e)
            {
                // Registration failures reach the subscribing agent as a gRPC status instead of an
                // unhandled server exception.
                throw RpcErrorExtensions.ToRpcException(e);
            }
        }

        /// <summary>
        ///     Gets the invocation result.
        /// </summary>
        /// <param name="request">Represents the wrapped result</param>
        /// <param name="context">Represents the Grpc server call context</param>
        public override System.Threading.Tasks.Task<Empty> SubmitCallbackResult(CallbackResult request, ServerCallContext context)
        {
            // Handle agent side error
            if (!string.IsNullOrEmpty(request.Error))
            {
                // A non-empty Error takes priority over any response data, and no mapping is
                // attempted for it.
                Log.Warn($"event_name=CallbackCompletedWithError " +
                         $"callbackType={request.CallbackType} requestId={request.RequestId} error={request.Error}");

                // For example, Error "timeout" on an IsAlive callback for request 7 gives
                // "Callback IsAlive for request 7 has failed with error: timeout". The agent still
                // gets a normal Empty reply because the failure is its own, not the server's.
                _callbackResultsProvider.SetException2(request.RequestId, $"Callback {request.CallbackType} for request {request.RequestId} has failed with error: {request.Error}");
                return System.Threading.Tasks.Task.FromResult(new Empty());
            }

            try
            {
                // Mapping failures and NotSupportedException for unknown types are sent back to
                // the agent as RpcException. The pending request is not completed on this path.
                HandleCallbackResult(request);
            }
            catch (Exception e)
            {
                throw RpcErrorExtensions.ToRpcException(e);
            }

            return System.Threading.Tasks.Task.FromResult(new Empty());
        }


        public void FlushPendingResults()
        {
            // Acts on the whole provider through CancelAll rather than on one request id.
            _callbackResultsProvider.CancelAll();
        }
        /// <summary>
        /// Callback types that carry data either read one field or map it with AgentMessageMappings
        /// and pass the typed value to SetResult. Types with no payload call SetResult3 with only
        /// the request id. Each new CallbackType must be added here, or it falls into the default
        /// branch.
        /// </summary>
        private void HandleCallbackResult(CallbackResult callbackResult)
        {
            switch (callbackResult.CallbackType)
            {
                case CallbackType.IsAlive:
                    // Generated protobuf oneof accessors return null when another case is set, so
                    // a result whose data does not match its CallbackType throws
                    // NullReferenceException, which becomes an RpcException.
                    _callbackResultsProvider.SetResult(callbackResult.RequestId, callbackResult.IsAliveResponseData.IsAlive);
                    break;
                case CallbackType.GetAgentInfo:
                    var cuAgentInfo = AgentMessageMappings.ToCommonAgentInfo(callbackResult.GetAgentInfoCallResult);
                    _callbackResultsProvider.SetResult(callbackResult.RequestId, cuAgentInfo);
                    break;
                case CallbackType.ExchangeKey:
                    var exchangeKeyResponse = AgentMessageMappings.ToExchangeKeyResponse(callbackResult.ExchangeKeyCallResult);
                    _callbackResultsProvider.SetResult(callbackResult.RequestId, exchangeKeyResponse);
                    break;
                case CallbackType.Register:
                    var registerResponse = AgentMessageMappings.ToRegisterResponse(callbackResult.RegisterCallResult);
                    _callbackResultsProvider.SetResult(callbackResult.RequestId, registerResponse);
                    break;
                case CallbackType.UnRegister:
                    // Only completion is reported here; no data from the agent is forwarded for
                    // this type.
                    _callbackResultsProvider.SetResult3(callbackResult.RequestId);
                    break;
                case CallbackType.SetAgentConfig:
                    _callbackResultsProvider.SetResult3(callbackResult.RequestId);
                    break;
                case CallbackType.GetBufferedEvents:
                    // The buffered events arrive in one of two forms. Raw bytes are deserialized
                    // with protobuf-net straight into the data-contract GetBufferedEventsResponse.
                    // Anything else is read as the gRPC message and converted. Both branches yield
                    // the same type for SetResult.
                    var getBufferedEventsResponse = callbackResult.ResponseDataCase == CallbackResult.ResponseDataOneofCase.GetBufferedEventsCallResultBytes
                        ? 
                        ProtoBuf.Serializer.Deserialize<global::CalnoRix.ZalriVio.Communication.Data.GetBufferedEventsResponse>(new System.IO.MemoryStream(callbackResult.GetBufferedEventsCallResultBytes.ToByteArray()))
                        :
                        AgentMessageMappings.ToBufferedEventsResponse(callbackResult.GetBufferedEventsCallResult);
                        _callbackResultsProvider.SetResult(callbackResult.RequestId, getBufferedEventsResponse);
                    break;
                case CallbackType.GetServiceStatus:
                    // The status string is passed on unchanged, with no parsing.
                    string serviceStatus = callbackResult.GetServiceStatusResponseData.ServiceStatus;
                    _callbackResultsProvider.SetResult(callbackResult.RequestId, serviceStatus);
                    break;
                case CallbackType.StartReceiving:
                    _callbackResultsProvider.SetResult3(callbackResult.RequestId);
                    break;
                case CallbackType.SetLoadTimeMonitoringConfig:
                    _callbackResultsProvider.SetResult3(callbackResult.RequestId);
                    break;
                case CallbackType.SetClientMetricsSettings:
                    _callbackResultsProvider.SetResult3(callbackResult.RequestId);
                    break;
                case CallbackType.ChangeAgentConnectionOptions:
                    var agentConnectionOptionsResponse = AgentMessageMappings.ToAgentConnectionOptionsResponse(callbackResult.ChangeAgentConnectionOptionsCallResult);
                    _callbackResultsProvider.SetResult(callbackResult.RequestId, agentConnectionOptionsResponse);
                    break;
                case CallbackType.HasCustomInstruction:
                    bool hasCustomInstruction = callbackResult.HasCustomInstructionResponseDataCallResult.HasCustomInstruction;
                    _callbackResultsProvider.SetResult(callbackResult.RequestId, hasCustomInstruction);
                    break;
                case CallbackType.AddCustomInstruction:
                    _callbackResultsProvider.SetResult3(callbackResult.RequestId);
                    break;
                case CallbackType.ProcessActionRequest:
                    _callbackResultsProvider.SetResult3(callbackResult.RequestId);
                    break;
                case CallbackType.PostActionMessage:
                    _callbackResultsProvider.SetResult3(callbackResult.RequestId);
                    break;
                case CallbackType.NotifyOnNewBranchNameVersion:
                    var result = AgentMessageMappings.ToNotifyOnNewBranchNameVersionResponse(callbackResult.NotifyOnNewBranchNameVersionResponseData);
                    _callbackResultsProvider.SetResult(callbackResult.RequestId, result);
                    break;
                case CallbackType.SendNewBranchNameVersion:
                    _callbackResultsProvider.SetResult3(callbackResult.RequestId);
                    break;
                case CallbackType.ConnectOutboundExtension:
                    // The agent-supplied connection id becomes the request's result as is.
                    var connectionId = callbackResult.ConnectOutboundExtensionResponseData.ConnectionId;
                    _callbackResultsProvider.SetResult(callbackResult.RequestId, connectionId);
                    break;
                default:
                    // Thrown inside the try in SubmitCallbackResult, so the agent sees this
                    // message in an RpcException.
                    throw new NotSupportedException($"Callback type is not supported: {callbackResult.CallbackType}");
            }
        }
    }
}
