/*
 * Wraps another web handler so that it only receives requests that passed signature checks. The
 * raw query is parsed as a SignedRequest and checked by SignedRequestValidators; on success its
 * base64 data is decoded as UTF-8 JSON and passed to the wrapped handler, whose response is
 * returned unchanged. Failures are returned as JSON status objects and reported through an event
 * helper rather than thrown.
 */
using System;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using log4net;
using System.Text;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class SignedWebHandlerDecorator : IWebHandler
    {
        private readonly IWebHandler _handler;

        private readonly IRequestValidator<SignedRequest> _validator;
        protected readonly EventReportHelper _reportHelper;

        private static readonly ILog log = LogManager.GetLogger("WebSocketActionsAPIProvider");

        public SignedWebHandlerDecorator(IWebHandler handler, IPublicKeyValidator keyValidator)
        {
            // keyValidator is checked before handler, so when both are null the exception names
            // keyValidator.
            if (keyValidator == null)
                throw new ArgumentNullException(nameof(keyValidator));

            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            _handler = handler;

            _validator = new SignedRequestValidators(keyValidator);
            _reportHelper = new EventReportHelper("ActionsAPI");
        }

        public JObject HandleRequest(string query)
        {
            try
            {
                log.Debug($"Request received for api {_handler.WebApiName} : {query}");
                var response = new JObject();
                var signedReq = JObject.Parse(query).ToObject<SignedRequest>();
                var data = signedReq.data.ToString();

                var err = _validator.ValidateRequest(signedReq);

                if (err != ActionsAPIErrorCode.NoErrors)
                {
                    // On a failed check errorCode is the numeric enum value, while the exception
                    // path below writes the enum name.
                    response["status"] = JToken.FromObject(ExecuteActionStatusCodes.failed);
                    response["errorCode"] = (int)err;
                    response["error"] = err.Description();

                    // The event includes the public key id from the request to show which key
                    // failed.
                    _reportHelper.ReportEvent(new ReportEventParameters()
                    {
                        EventName = "SignatureValidationFailed",
                        Message = "Validate signature failed",
                        Error = err.Description() + $" publicKey_Id={signedReq.publicKey}",
                        State = ExecuteActionStatusCodes.failed
                    });

                    return response;
                }

                // The data field holds base64-encoded JSON; the decoded text is what the wrapped
                // handler parses.
                var jsonByteArr = Convert.FromBase64String(signedReq.data.ToString());
                data = Encoding.UTF8.GetString(jsonByteArr);

                return _handler.HandleRequest(data);
            }
            catch (Exception e)
            {
                log.Error($"Error occurs on api {_handler.WebApiName}", e);

                // Any exception, including malformed JSON, bad base64 or errors thrown by the
                // wrapped handler, ends here and is logged, reported and returned with its message
                // and stack trace.
                _reportHelper.ReportEvent(new ReportEventParameters()
                {
                    EventName = "SignActionFailed",
                    Message = $"UnHandled error during signed {WebApiName} execution",
                    Error = e.ToString(),
                    State = ExecuteActionStatusCodes.error
                });

                return JObject.FromObject(new
                {
                    status = ExecuteActionStatusCodes.error.ToString(),
                    errorCode = ActionsAPIErrorCode.InternalError.ToString(),
                    error = e.Message,
                    stack = e.StackTrace
                });
            }
        }

        public string WebApiName => _handler.WebApiName;
    }
}
