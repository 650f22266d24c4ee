/*
 * Serves the agent-facing gRPC operations. It converts each request from its proto form into a
 * domain model and hands it to the injected RecordEventsManager, using the value from
 * context.GetMandatoryStringHeader() as the key. Any result is converted back to its proto form.
 * Most handlers wrap this in try/catch and rethrow any exception as CreateRpcException's
 * RpcException, so callers see a gRPC status and not a raw server fault. Every handler runs
 * synchronously and returns an already-completed task.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Communication.Grpc.v1;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using paServer.Core.Sts;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using PRINENOR.Package;

namespace A
{
    internal partial class AgentOperationsGrpcService : AgentOperationsService.AgentOperationsServiceBase
    {
        /// <summary>
        /// The single collaborator that all handlers delegate to; the constructor requires it to be
        /// non-null.
        /// </summary>
        private readonly RecordEventsManager _recordEventsManager;

        public AgentOperationsGrpcService(RecordEventsManager recordEventsManager)
        {
            _recordEventsManager = recordEventsManager ?? throw new ArgumentNullException(nameof(recordEventsManager));
        }

        /// <summary>
        /// Fire-and-forget submission: the message is stored and an empty reply is returned once
        /// AddMessage returns.
        /// </summary>
        public override Task<Empty> SubmitAgentMessage(AgentMessage request, ServerCallContext context)
        {
            try
            {
                var agentMessage = request.FromGrpcModel();
                _recordEventsManager.AddMessage(context.GetMandatoryStringHeader(), agentMessage);
                return Task.FromResult(new Empty());
            }
            catch (Exception ex)
            {
                throw ex.CreateRpcException();
            }
        }

        /// <summary>
        /// Request/reply variant: the reply is whatever GetMessageAndWait returns. The gRPC call
        /// stays open for as long as that call blocks, because the handler waits for it on the
        /// calling thread.
        /// </summary>
        public override Task<AgentMessage> SubmitQueryMessage(AgentMessage request, ServerCallContext context)
        {
            try
            {
                var agentMessage = request.FromGrpcModel();
                var resultMessage = _recordEventsManager.GetMessageAndWait(context.GetMandatoryStringHeader(), agentMessage);
                return Task.FromResult(resultMessage.ToGrpcModel());
            }
            catch (Exception ex)
            {
                throw ex.CreateRpcException();
            }
        }

        /// <summary>
        /// Runs the flags-drift check first. If validation fails, the snapshot is dropped but the
        /// caller still gets an ordinary empty reply, so rejection is silent. This handler has no
        /// try/catch, so exceptions leave without going through CreateRpcException.
        /// </summary>
        public override async Task<Empty> SubmitComputerSnapshot(ComputerSnapshot request, ServerCallContext context)
        {
            IsComputerSnapshotAllowedByFlagsDriftResult flagsDriftResult = IsAgentSnapshotAllowedByFlagsDrift(
                request.AgentToolsVersion.ToString(), request.ConfigurationProxyPat);
            if (DriftValidationFailed(flagsDriftResult))
                return new Empty();
            _recordEventsManager.SetComputerSnapshot(context.GetMandatoryStringHeader(), request.FromGrpcModel());
            return new Empty();
        }

        /// <summary>
        /// Forwards a whole batch of record events in one manager call.
        /// </summary>
        public override Task<Empty> SubmitRecordEvents(RecordEventCollection request, ServerCallContext context)
        {
            try
            {
                var recordEventsCollection = request.FromGrpcModel();
                _recordEventsManager.AddRecordEvents(context.GetMandatoryStringHeader(), recordEventsCollection);
                return Task.FromResult(new Empty());
            }
            catch (Exception ex)
            {
                throw ex.CreateRpcException();
            }
        }

        /// <summary>
        /// Both action handlers convert ActionData the same way; they differ only in which manager
        /// method receives the result.
        /// </summary>
        public override Task<Empty> SubmitActionStatus(ActionData request, ServerCallContext context)
        {
            try
            {
                var paAction = request.FromGrpcModel();
                _recordEventsManager.AddActionData(context.GetMandatoryStringHeader(), paAction);
                return Task.FromResult(new Empty());
            }
            catch (Exception ex)
            {
                throw ex.CreateRpcException();
            }
        }

        /// <summary>
        /// Same conversion as SubmitActionStatus, but the action is routed to
        /// AddAgentMessageAction.
        /// </summary>
        public override Task<Empty> SubmitActionMessage(ActionData request, ServerCallContext context)
        {
            try
            {
                var paAction = request.FromGrpcModel();
                _recordEventsManager.AddAgentMessageAction(context.GetMandatoryStringHeader(), paAction);
                return Task.FromResult(new Empty());
            }
            catch (Exception ex)
            {
                throw ex.CreateRpcException();
            }
        }

        /// <summary>
        /// The request is converted with ConvertToClientModel, unlike the FromGrpcModel used
        /// elsewhere. The manager uses it to return the configurations the agent should now have.
        /// </summary>
        public override Task<GetAgentConfigurationsResponse> GetAgentConfigurations(
            AgentConfigurationLatestUpdateModuleData request,
            ServerCallContext context)
        {
            try
            {
                var latestUpdateModule = request.ConvertToClientModel();
                var latestConfigurations =
                    _recordEventsManager.GetLatestConfigurations(context.GetMandatoryStringHeader(), latestUpdateModule);

                return Task.FromResult(new GetAgentConfigurationsResponse
                {
                    ModuleUpdates = { latestConfigurations?.Select(config => config.ToGrpcModel()) ?? Enumerable.Empty<AgentConfigurationUpdateModuleData>() }
                });
            }
            catch (Exception ex)
            {
                throw ex.CreateRpcException();
            }
        }

        /// <summary>
        /// Liveness is decided by the manager for the keyed agent; this handler only wraps the
        /// boolean in the reply.
        /// </summary>
        public override Task<LifeCheckResponse> IsAlive(Empty request, ServerCallContext context)
        {
            try
            {
                var isAlive = _recordEventsManager.IsAgentAlive(context.GetMandatoryStringHeader());

                return Task.FromResult(new LifeCheckResponse { IsAlive = isAlive });
            }
            catch (Exception ex)
            {
                throw ex.CreateRpcException();
            }
        }

        /// <summary>
        /// Maps the request to a domain message with Map, lets the manager process it, and maps the
        /// manager's result back with Map.
        /// </summary>
        public override Task<UploadAgentDataResponseModuleData> UploadAgentData(UploadAgentDataRequestModuleData request, ServerCallContext context)
        {
            try
            {
                var uploadAgentDataMessage = request.Map();
                var agentMessageData = _recordEventsManager.UploadAgentData(
                    context.GetMandatoryStringHeader(), uploadAgentDataMessage);

                return Task.FromResult(agentMessageData.Map());
            }
            catch (Exception ex)
            {
                throw ex.CreateRpcException();
            }
        }

        /// <summary>
        /// Uses the same Map-in, Map-out pattern as UploadAgentData, for telemetry reports.
        /// </summary>
        public override Task<TelemetryReportResponseModuleData> SubmitTelemetryReport(TelemetryReportRequestModuleData request,
            ServerCallContext context)
        {
            try
            {
                var telemetryReport = request.Map();
                var response = _recordEventsManager.SubmitTelemetryReport(
                    context.GetMandatoryStringHeader(), telemetryReport);

                return Task.FromResult(response.Map());
            }
            catch (Exception ex)
            {
                throw ex.CreateRpcException();
            }
        }
    }
}
