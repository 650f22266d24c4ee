/*
 * Handles an action-execution web query as a fixed pipeline. The JSON is bound to the request type
 * T and checked by the injected validator. It is then turned into the cluster action request TR by
 * looking up its instruction and passing both to the injected converter. Finally it is run by the
 * subclass's ExecuteRequest, and the subclass writes the resulting status into the reply through
 * UpdateResponse. Each early stop writes status, error text and a numeric errorCode to the reply
 * and reports an event, while the hooks for received and execution-start events do nothing unless
 * overridden.
 */
using System;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;
using CalnoRix.LibUI;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public abstract class ActionExecutionWebHandlerBase<T, TR> : WebHandlerBase
        where T : ActionRequestBase
        where TR : ClusterMonitor.Actions.ActionRequest
    {
        protected IRequestValidator<T> _requestValidator;
        private readonly IRequestConverter<T, TR> _requestConverter;
        protected readonly EventReportHelper _reportHelper;

        protected abstract ExecutionStatus ExecuteRequest(TR actionRequest);
        protected abstract void UpdateResponse(ExecutionStatus status, JObject jObject);

        protected ActionExecutionWebHandlerBase(MonitorCluster cluster, IRequestValidator<T> requestValidator, IRequestConverter<T, TR> requestConverter) : base(cluster)
        {
            _requestValidator = requestValidator;
            _reportHelper = new EventReportHelper("ActionsAPI");
            // Only the converter is checked here; a null converter stops construction with
            // ArgumentNullException.
            _requestConverter = requestConverter ?? throw new ArgumentNullException(nameof(requestConverter));
        }

        /// <summary>
        /// Subclasses can override this to add checks; the base defers to the injected validator
        /// and returns its code unchanged.
        /// </summary>
        protected virtual ActionsAPIErrorCode ValidateRequest(T req)
        {
            // General request validation
            return _requestValidator.ValidateRequest(req);
        }

        protected bool IsError(ActionsAPIErrorCode errorCode)
        {
            // The enum's default value, zero, means success; any other code, such as
            // InvalidRequest, counts as an error.
            return (errorCode != default(ActionsAPIErrorCode));
        }

        protected ConvertRequestResult<TR> ConvertRequest(T req)
        {
            Instruction inst;
            try
            {
                // Any exception from the instruction lookup, not only an unknown name, becomes
                // ActionNotFound. Exceptions thrown later by the converter are not caught here and
                // reach the catch block in HandleJsonQuery.
                inst = InstructionFactory.CreateFactory().GetInstruction(req.inst);
            }
            catch
            {
                return new ConvertRequestResult<TR>{ErrorCode = ActionsAPIErrorCode.ActionNotFound};
            }
            
            return _requestConverter.ConvertRequest(req, inst);
        }

        protected override JObject HandleJsonQuery(JObject queryjson)
        {
            JObject jObj = new JObject();
            // Created before the try so the catch block has identifiers to report, empty ones if
            // parsing fails before they are known.
            var requestContext = new ActionRequestCorrelationInfo();
            try
            {
                T req = queryjson.ToObject<T>();
                if (req == null)
                {
                    throw new ApplicationException("Unable to parse the request");
                }

                // Echoed first so that every reply written after this point, error replies
                // included, carries the caller's operationId.
                jObj["operationId"] = JToken.FromObject(req.operationId);
                // headers is optional; when it is null, RequestId stays null.
                requestContext = new ActionRequestCorrelationInfo() {OperationId = req.operationId, RequestId = req.headers?.requestId};
                ReportRequestReceived(requestContext, req);

                // Validation runs before conversion, so an invalid request never reaches the
                // instruction lookup or the converter.
                var validateRes = ValidateRequest(req);
                if (IsError(validateRes))
                {
                    jObj["status"] = JToken.FromObject(ExecuteActionStatusCodes.Failed.ToString());
                    jObj["error"] = validateRes.Description();
                    jObj["errorCode"] = (int) validateRes;
                    ReportInvalidRequestEvent(requestContext, validateRes, req);
                    return jObj;
                }

                ConvertRequestResult<TR> result = ConvertRequest(req);
                if (IsError(result.ErrorCode))
                {
                    jObj["status"] = JToken.FromObject(ExecuteActionStatusCodes.Failed.ToString());
                    jObj["error"] = result.ErrorCode.Description();
                    jObj["errorCode"] = (int) result.ErrorCode;
                    ReportMapFailEvent(requestContext, result, req);
                    return jObj;
                }

                ReportExecutionStart(requestContext, result, req);

                // On success the status reaches the client only through the subclass's
                // UpdateResponse; the base adds nothing besides operationId.
                ExecutionStatus resultStatus = ExecuteRequest(result.ActionRequest);
                UpdateResponse(resultStatus, jObj);
            }
            catch (Exception ex)
            {
                // Any exception in the pipeline, including one from the subclass's ExecuteRequest
                // or UpdateResponse, lands here. The reply then gets the message, InternalError
                // and the stack trace, and keeps fields already set, such as operationId.
                jObj["status"] = JToken.FromObject(ExecuteActionStatusCodes.Fail.ToString());
                jObj["error"] = JToken.FromObject(ex.Message);
                jObj["errorCode"] = JToken.FromObject(ActionsAPIErrorCode.InternalError);
                jObj["stacktrace"] = JToken.FromObject(ex.StackTrace);
                _reportHelper?.ReportEvent(new ReportEventParameters()
                {
                    EventName = "RunActionsFailure",
                    Message = "UnHandled error during RunActionAsyncWebHandler execution",
                    Identifiers = requestContext,
                    Error = ex.ToString(),
                    State = ExecuteActionStatusCodes.Fail
                });
            }

            return jObj;
        }

        protected virtual void ReportExecutionStart(ActionRequestCorrelationInfo identifiers, ConvertRequestResult<TR> convertRequestResult, T req)
        {
        }

        protected virtual void ReportMapFailEvent(ActionRequestCorrelationInfo identifiers, ConvertRequestResult<TR> convertRequestResult, T req)
        {
            // A null result skips reporting. Credentials come from whatever ActionRequest the
            // converter left behind and are null when it produced none.
            if (convertRequestResult != null)
            {
                _reportHelper?.ReportEvent(new ReportEventParameters()
                {
                    EventName = "MapRequestFailed",
                    Message = "Map request failed",
                    Identifiers = identifiers,
                    CredentialsInfo = convertRequestResult.ActionRequest?.RequestParams?.Credentials,
                    Error = convertRequestResult.ErrorCode.Description(),
                    State = ExecuteActionStatusCodes.Failed,
                    RequestType = req.GetType().Name
                });
            }
        }

        protected virtual void ReportInvalidRequestEvent(ActionRequestCorrelationInfo identifiers, ActionsAPIErrorCode errorCode, T req)
        {
            _reportHelper?.ReportEvent(new ReportEventParameters()
            {
                EventName = "InvalidRequest",
                Message = "Validate request failed",
                Identifiers = identifiers,
                Error = errorCode.Description(),
                State = ExecuteActionStatusCodes.Failed,
                RequestType = req.GetType().Name
            });
        }

        protected virtual void ReportRequestReceived(ActionRequestCorrelationInfo identifiers, T req)
        {
        }
    }
}
