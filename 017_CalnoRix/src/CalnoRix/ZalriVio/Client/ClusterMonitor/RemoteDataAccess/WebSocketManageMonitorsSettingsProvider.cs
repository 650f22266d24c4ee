/*
 * Handles the "manageMonitorsSettings" WebSocket API by parsing each incoming query as JSON into a
 * GetManageSettingsRequest and requiring it to carry headers. It then builds a principal context
 * from the header's user and roles and asks a cluster JSON provider whether that principal may
 * manage monitors. The answer is serialized to a JToken and returned. Receipt and return of every
 * query are reported as performance events keyed by request id, and failures are logged and
 * rethrown as MonitorSolveException with an error code.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Principal;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using log4net;
using CalnoRix.ZalriVio.Client.Presets;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    class WebSocketManageMonitorsSettingsProvider : WebSocketProvider
    {
        /// <summary>
        /// Besides naming the API for the base class, this value tags every log entry and
        /// performance event below under "API".
        /// </summary>
        private const string apiName = "manageMonitorsSettings";
        private IJsonManageSettingsProvider provider;

        public WebSocketManageMonitorsSettingsProvider(IPresetResolver presetResolver)
            : base(presetResolver, LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebSocketManageMonitorsSettingsProvider"))
        {
            this.APIName = apiName;
            // The permission provider is created here rather than passed in, so every instance
            // uses the cluster implementation.
            this.provider = new ClusterJsonManageSettingsProvider();
        }

        protected override object Execute(object query)
        {
            // Declared outside the try so the catch blocks and finally can read the request id; it
            // stays null when parsing fails, hence the null-conditional access there.
            GetManageSettingsRequest settingsQueryContract = null;
            try
            {
                // A null query becomes an empty string, which JObject.Parse rejects, so that case
                // ends in the general catch with code 413.
                var queryAsString = query?.ToString() ?? "";
                _logManager.LogDebug(executeAPIEventName, $"Received query= {queryAsString}, creating response (WebSocketManageSettingsProvider).");
                var monitorQuery = JObject.Parse(queryAsString);

                settingsQueryContract = monitorQuery.ToObject<GetManageSettingsRequest>();
                if (settingsQueryContract.headers == null)
                {
                    throw new MissingQueryHeadersException("Request is missing headers.");
                }
                QueryAPIPerformanceLogger.ReportEventExplicitly("RecievedQuery", null, null, Tuple.Create("API", (object)apiName), Tuple.Create("requestId", (object)settingsQueryContract.headers.requestId));

                var principleContext = PrincipleContext.FromUserAuthObject(settingsQueryContract.headers.user, null, settingsQueryContract.headers.roles);
                var data = provider.HasMonitorManagePermission(principleContext);
                JToken response = JToken.FromObject(data);
                _logManager.LogDebug(executeAPIEventName, "Received response for settings query.");
                return response;
            }
            catch (MissingQueryHeadersException e)
            {
                _logManager.LogError("QueryMissingHeaders", "failed to parse query headers", new List<Tuple<string, object>>() { Tuple.Create("API", (object)apiName), Tuple.Create("requestJson", (object)query) });
                throw new MonitorSolveException(e.Message, Convert.ToInt32(SolveMonitorErrorCode.MissingHeaders));
            }
            catch (Exception e)
            {
                _logManager.LogError(executeAPIEventName, $"failed to process query: {e.Message}", new List<Tuple<string, object>>() { Tuple.Create("API", (object)apiName), Tuple.Create("requestId", (object)settingsQueryContract?.headers?.requestId), Tuple.Create("errorMsg", (object)e.Message), Tuple.Create("stackTrace", (object)e.StackTrace) });
                throw new MonitorSolveException(e.Message, 413);
            }
            finally
            {
                // Runs on success and on every failure, so each received query is paired with a
                // return event.
                QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, Tuple.Create("API", (object)apiName), Tuple.Create("requestId", (object)settingsQueryContract?.headers?.requestId));
            }
        
        }
        
    }
}
