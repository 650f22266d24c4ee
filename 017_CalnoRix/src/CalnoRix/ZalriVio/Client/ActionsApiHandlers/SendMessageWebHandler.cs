/*
 * Serves the send-message web API: a SendMessageConverter turns the incoming SendMessageRequest
 * into a CreateMessageRequest, the handler runs it through the cluster's action provider, and the
 * resulting status is written into the JSON response. Validation uses SendMessageRequestValidators
 * and the shared request flow comes from ActionExecutionWebHandlerBase; the start of execution can
 * also be reported as a telemetry event.
 */
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.InstructionsExecutor;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class SendMessageWebHandler : ActionExecutionWebHandlerBase<SendMessageRequest, CreateMessageRequest>
    {
        public SendMessageWebHandler(MonitorCluster cluster)
            : base(cluster, new SendMessageRequestValidators(), new SendMessageConverter())
        {
        }

        public override string WebApiName { get { return "send-message"; } }

        protected override ExecutionStatus ExecuteRequest(CreateMessageRequest actionRequest)
        {
            // Looks up the IClusterActionProvider component on the cluster controller at each call
            // rather than holding it in a field.
            return (_cluster.Controller.FindComponent<IClusterActionProvider>().ExecuteSendMessage(actionRequest));
        }


        protected override void UpdateResponse(ExecutionStatus status, JObject obj)
        {
            // The cast assumes the provider returned an ExecuteSendMessageStatus; any other status
            // type throws InvalidCastException here.
            ExecuteSendMessageStatus msgStatus = (ExecuteSendMessageStatus)status;

            // The whole status object goes under subjects, while status is always the name of the
            // completed code.
            obj["subjects"] = JToken.FromObject(msgStatus);
            obj["status"] = JToken.FromObject(ExecuteActionStatusCodes.completed.ToString());
        }

        protected virtual void ReportExecutionStart(ActionRequestCorrelationInfo identifiers, ConvertRequestResult<CreateMessageRequest> convertRequestResult, SendMessageRequest req)
        {
            // Does nothing when _reportHelper is null; InstructionName is null if no conversion
            // result is given.
            _reportHelper?.ReportEvent(new ReportEventParameters()
            {
                EventName = "SendMessages",
                Message = "ExecuteSendMessage started",
                Identifiers = identifiers,
                State = ExecuteActionStatusCodes.starting,
                InstructionName = convertRequestResult?.InstructionName
            });
        }
    }

    
    public class SendMessageConverter : IRequestConverter<SendMessageRequest, CreateMessageRequest>
    {
        public ConvertRequestResult<CreateMessageRequest> ConvertRequest(SendMessageRequest req, CalnoRix.ZalriVio.Instructions.Instruction inst)
        {
            // Repeated actions are dropped by Distinct before mapping, and each kept one carries
            // the request id from the headers and the request's operation id, so req.headers must
            // not be null.
            var sendMsgReq = new CreateMessageRequest()
            {
                Actions = req.actions?.Distinct().Select(n => new MessageRequestEntry()
                {
                    Id = n.id, NodeId = n.nodeId, RequestId = req.headers.requestId, OperationId = req.operationId
                }).ToArray(),
                RequestParams = new ActionRequestContext()
                {
                    InstructionId = req.inst,
                    User = PrincipleContext.FromRequestHeaders(req.headers),
                    CorrelationInfo = new ActionRequestCorrelationInfo()
                    {
                        RequestId = req.headers.requestId,
                        OperationId = req.operationId,
                        Username = req.headers.username,
                    },
                    Source = "Solve"
                }
            };


            // Message input is copied as JSON text only when the instruction has an action event
            // handler and messageIn is set; otherwise InParamJson stays unset.
            if (inst.GetActionEventHandler() != null)
            {
                if (req.messageIn != null)
                {
                    var jmsgIn = JToken.FromObject(req.messageIn);

                    sendMsgReq.RequestParams.InParamJson = jmsgIn.ToString();
                }
            }

            return new ConvertRequestResult<CreateMessageRequest>() {ActionRequest = sendMsgReq, InstructionName = inst.Title};
        }
    }
}
