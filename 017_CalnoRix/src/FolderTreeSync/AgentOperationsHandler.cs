/*
 * Serves the agent-facing gRPC calls. Each call turns the incoming protobuf message into a domain
 * object, hands it to the gateway held in the single readonly field, and turns any result back
 * into a gRPC response. Every call names its caller by the connection id taken from the call
 * context, not by anything in the request body. Each handler wraps both the conversion and the
 * gateway call in one try block, so any failure, including a bad conversion, leaves the method
 * only as the exception built by ToRpcException. The handlers share no state beyond the gateway
 * and need no call order among themselves.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Communication.Grpc.v1;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using PRINENOR.Package;
using TelemetryReportRequestModuleData = ZalriVio.Communication.Grpc.v1.TelemetryReportRequestModuleData;
using UploadAgentDataRequestModuleData = ZalriVio.Communication.Grpc.v1.UploadAgentDataRequestModuleData;

namespace FolderTreeSync
{
    /// <summary>
    /// Implementation of the Grpc service for requests from the agents
    /// </summary>
    internal class AgentOperationsHandler : AgentOperationsService.AgentOperationsServiceBase
    {
        /// <summary>
        /// Set once in the constructor and used by every handler, so all agent traffic in this
        /// class passes through it.
        /// </summary>
        private readonly IAgentMessageGateway _proxyConnectionManager;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="recordEventsManager"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public AgentOperationsHandler(IAgentMessageGateway recordEventsManager)
        {
            // Rejecting null here is why none of the handlers checks the gateway for null.
            _proxyConnectionManager = recordEventsManager ?? throw new ArgumentNullException(nameof(recordEventsManager));
        }

        /// <summary>
        /// Handles the communication from the agent
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override Task<Empty> SubmitAgentMessage(AgentMessage request, ServerCallContext context)
        {
            try
            {
                // The conversion sits inside the try, so a malformed message reaches the caller
                // the same way as a gateway failure.
                var agentMessageData = request.ToServerMessage();
                // The reply is always an empty message, so nothing the gateway does with the
                // message flows back to the agent.
                _proxyConnectionManager.SendServerMessage(context.GetConnectionId(), agentMessageData);
                return Task.FromResult(new Empty());
            }
            catch (Exception e)
            {
                throw e.ToRpcException();
            }
        }

        /// <summary>
        /// Handles the query from agent
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override Task<AgentMessage> SubmitQueryMessage(AgentMessage request, ServerCallContext context)
        {
            try
            {
                var agentMessageData = request.ToServerMessage();
                // Unlike SubmitAgentMessage, this call waits for the gateway's reply and converts
                // it back to an AgentMessage, so the agent gets its answer within the same call.
                return Task.FromResult(_proxyConnectionManager.ExchangeServerMessage(context.GetConnectionId(), agentMessageData).ToAgentMessage());
            }
            catch (Exception e)
            {
                throw e.ToRpcException();
            }
        }

        /// <summary>
        /// Submit computer snapshot
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override async Task<Empty> SubmitComputerSnapshot(ComputerSnapshot request, ServerCallContext context)
        {
            // This is the only async handler. Because of that, an exception rethrown from its
            // catch faults the returned task instead of leaving the method directly, as it does in
            // the other handlers.
            try
            {
                var paSnapshot = request.ToSnapshot();
                // The empty reply is built only after the publish task completes, so the agent is
                // acknowledged once publishing has finished.
                await _proxyConnectionManager.PublishSnapshot(context.GetConnectionId(), paSnapshot);
                return new Empty();
            }
            catch (Exception e)
            {
                throw e.ToRpcException();
            }
        }

        /// <summary>
        /// Submit record events
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override Task<Empty> SubmitRecordEvents(RecordEventCollection request, ServerCallContext context)
        {
            try
            {
                var recordEvents = request.ToRecordEventCollection();
                _proxyConnectionManager.PublishRecordEvents(context.GetConnectionId(), recordEvents);
                return Task.FromResult(new Empty());
            }
            catch (Exception e)
            {
                throw e.ToRpcException();
            }
        }

        /// <summary>
        /// Submit action status
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override Task<Empty> SubmitActionStatus(ActionData request, ServerCallContext context)
        {
            try
            {
                var action = request.ToInstructionAction();
                // This uses the same conversion as SubmitActionMessage, but passes the action to
                // DispatchAction where that handler uses QueueAction. The two RPCs differ only in
                // this gateway call.
                _proxyConnectionManager.DispatchAction(context.GetConnectionId(), action);
                return Task.FromResult(new Empty());
            }
            catch (Exception e)
            {
                throw e.ToRpcException();
            }
        }

        /// <summary>
        /// Submit action message
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override Task<Empty> SubmitActionMessage(ActionData request, ServerCallContext context)
        {
            try
            {
                var action = request.ToInstructionAction();
                // Same as SubmitActionStatus except that the action goes to QueueAction instead of
                // DispatchAction.
                _proxyConnectionManager.QueueAction(context.GetConnectionId(), action);
                return Task.FromResult(new Empty());
            }
            catch (Exception e)
            {
                throw e.ToRpcException();
            }
        }

        /// <summary>
        /// Query latest agent configurations
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override Task<GetAgentConfigurationsResponse> GetAgentConfigurations(AgentConfigurationLatestUpdateModuleData request, ServerCallContext context)
        {
            try
            {
                var agentLastConfigurationUpdate = request.ToLatestUpdateModule();
                var updates = _proxyConnectionManager.GetConfigurationUpdates(context.GetConnectionId(), agentLastConfigurationUpdate);
                var response = new GetAgentConfigurationsResponse();
                // A null result from the gateway becomes an empty sequence, so the agent receives
                // zero ModuleUpdates instead of an error. For example, three updates from the
                // gateway become three converted entries, and null becomes none.
                response.ModuleUpdates.Add(updates?.Select(update => update.ToUpdateModuleData()) ?? Enumerable.Empty<AgentConfigurationUpdateModuleData>());
                return Task.FromResult(response);
            }
            catch (Exception e)
            {
                throw e.ToRpcException();
            }
        }

        /// <summary>
        /// Check proxy server status
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override Task<LifeCheckResponse> IsAlive(Empty request, ServerCallContext context)
        {
            try
            {
                // The reply carries the gateway's view of whether the calling connection is
                // online. A gateway exception becomes an RPC error, not IsAlive = false.
                var response = Task.FromResult(new LifeCheckResponse { IsAlive = _proxyConnectionManager.IsAgentOnline(context.GetConnectionId()) });
                return response;
            }
            catch (Exception e)
            {
                throw e.ToRpcException();
            }
        }

        #region Ca Swap Connections
        /// <summary>
        /// Upload agent data
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override Task<UploadAgentDataResponseModuleData> UploadAgentData(UploadAgentDataRequestModuleData request, ServerCallContext context)
        {
            try
            {
                var uploadAgentDataMessage = request.ToDataMessage();
                // The gateway's result is converted with ToGrpcResponse and returned within the
                // same call.
                return Task.FromResult(_proxyConnectionManager.UploadAgentData(context.GetConnectionId(), uploadAgentDataMessage).ToGrpcResponse());
            }
            catch (Exception e)
            {
                throw e.ToRpcException();
            }
        }

        /// <summary>
        /// Receive management reports
        /// </summary>
        /// <param name="request"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override Task<TelemetryReportResponseModuleData> SubmitTelemetryReport(TelemetryReportRequestModuleData request, ServerCallContext context)
        {
            try
            {
                var agentMessageData = request.FromGrpcTelemetryReport();
                // Uses the gateway method SubmitTelemetryReport2 and converts its result with
                // ToGrpcTelemetryReportResponse before replying.
                return Task.FromResult(_proxyConnectionManager.SubmitTelemetryReport2(context.GetConnectionId(), agentMessageData).ToGrpcTelemetryReportResponse());
            }
            catch (Exception e)
            {
                throw e.ToRpcException();
            }
        }
        #endregion
    }
}
