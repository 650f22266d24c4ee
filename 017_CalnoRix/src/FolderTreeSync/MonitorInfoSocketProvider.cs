/*
 * Serves the getMonitorInfo web socket API. Execute parses the incoming query as JSON into a
 * PlainJsonRequest, requires its headers, asks a MonitorInfoProvider for monitor info keyed by the
 * request ID, stamps that ID onto the result and returns it as a JToken. Every failure is logged
 * and rethrown as MonitorSolveException: a request without headers gets the MissingHeaders code,
 * and anything else gets the ParseError code. When headers were read, received and returned events
 * are reported to the performance logger with the API name and request ID.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Presets;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;

namespace FolderTreeSync
{
    class MonitorInfoSocketProvider : WebSocketProvider
    {
        private const string GetMonitorInfoApiName = "getMonitorInfo";

        private readonly IJsonGetMonitorInfoProvider monitorInfoProvider;

        public MonitorInfoSocketProvider(IPresetResolver presetResolver) : base(presetResolver, log4net.LogManager.GetLogger("FolderTreeSync.MonitorInfoSocketProvider"))
        {
            // Sets the base APIName, which is also the value logged as API in every event below.
            base.APIName = MonitorInfoSocketProvider.GetMonitorInfoApiName;
            this.monitorInfoProvider = new MonitorInfoProvider();
        }

        protected override object Execute(object query)
        {
            PlainJsonRequest request = null;
            object obj;
            try
            {
                // A null query becomes an empty string, which JObject.Parse rejects, so it ends in
                // the general catch with ParseError. The input must be a JSON object, not an array
                // or a scalar.
                request = JObject.Parse(query?.ToString() ?? "").ToObject<PlainJsonRequest>();
                if (request.headers == null)
                {
                    throw new MissingQueryHeadersException("Request is missing headers.");
                }
                QueryAPIPerformanceLogger.ReportEventExplicitly("RecievedQuery", null, null, new Tuple<string, object>("API", this.APIName), new Tuple<string, object>("requestId", request.headers.requestId));
                var result = this.monitorInfoProvider.GetMonitorInfo(request.headers.requestId);
                // Copies the request ID onto the result so the response can be matched to its
                // request.
                result.RequestId = request.headers.requestId;
                JToken jTokens = JToken.FromObject(result);
                this._logManager.LogDebug(this.executeAPIEventName, "Received response for settings query.", null);
                obj = jTokens;
            }
            catch (MissingQueryHeadersException missingQueryHeaderException1)
            {
                MissingQueryHeadersException missingQueryHeaderException = missingQueryHeaderException1;
                this._logManager.LogError("QueryMissingHeaders", "failed to parse query headers", new List<Tuple<string, object>>()
                {
                    new Tuple<string, object>("API", this.APIName),
                    new Tuple<string, object>("requestJson", query)
                });
                // Only this exception type maps to MissingHeaders, and it is raised only by the
                // header check above.
                throw new MonitorSolveException(missingQueryHeaderException.Message, Convert.ToInt32(SolveMonitorErrorCode.MissingHeaders));
            }
            catch (Exception exception1)
            {
                Exception exception = exception1;
                this._logManager.LogError(this.executeAPIEventName, "failed to process query: " + exception.Message, new List<Tuple<string, object>>()
                {
                    new Tuple<string, object>("API", this.APIName),
                    new Tuple<string, object>("requestId", request?.headers?.requestId),
                    new Tuple<string, object>("errorMsg", exception.Message),
                    new Tuple<string, object>("stackTrace", exception.StackTrace)
                });
                throw new MonitorSolveException(exception.Message, Convert.ToInt32(SolVEGeneralErrors.ParseError));
            }
            finally
            {
                // ReturnFromQuery is reported only when headers were parsed, which pairs it with
                // the RecievedQuery event; on a parse failure neither event is sent.
                if (request?.headers != null)
                {
                    QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, new Tuple<string, object>("API", this.APIName), new Tuple<string, object>("requestId", request.headers.requestId));
                }
            }
            return obj;
        }
    }
}
