/*
 * Serves the manageMonitorsSettings web-socket query. It parses the request, requires headers,
 * builds a principal from the header user and roles, and returns as JSON whether that principal
 * may manage monitor settings. Failures are logged and rethrown as MonitorSolveException. A
 * ReturnFromQuery event is reported on every exit, paired with the RecievedQuery event that is
 * reported once the headers are known.
 */
using log4net;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Presets;
using System;
using System.Collections.Generic;

namespace FolderTreeSync
{
    internal class ManageMonitorsSettingsProvider : WebSocketProvider
    {
        private const string API_NAME = "manageMonitorsSettings";

        private IJsonManageSettingsProvider _monitorManageSettingsProvider;

        public ManageMonitorsSettingsProvider(IPresetResolver presetResolver) :
            base(presetResolver, LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebSocketManageMonitorsSettingsProvider"))
        {
            APIName = API_NAME;

            // The field is set only here, always to a ClusterJsonManageSettingsProvider.
            _monitorManageSettingsProvider = new ClusterJsonManageSettingsProvider();
        }

        protected override object Execute(object query)
        {
            // Declared outside the try so the catch and finally blocks can read the request id; it
            // stays null when parsing fails, and those blocks then log a null id through the
            // null-conditional reads.
            GetManageSettingsRequest jsonQueryRequest = null;
            try
            {
                var jsonRequest = query?.ToString() ?? string.Empty;
                _logManager.LogDebug(executeAPIEventName, $"Received query= {jsonRequest}, creating response (WebSocketManageSettingsProvider).");

                jsonQueryRequest = JObject.Parse(jsonRequest).ToObject<GetManageSettingsRequest>();

                // Headers are checked before any other use because both the event report and the
                // principal read from them.
                if (jsonQueryRequest.headers == null)
                    throw new MissingQueryHeadersException("Request is missing headers.");

                QueryAPIPerformanceLogger.ReportEventExplicitly("RecievedQuery",null,null,new Tuple<string, object>("API",API_NAME),Tuple.Create<string, object>("requestId", jsonQueryRequest.headers.requestId));

                // The principal is built from the header user and roles, with null as the middle
                // argument, and the permission result is serialized as the response.
                var settingsResponse = JToken.FromObject(_monitorManageSettingsProvider.HasMonitorManagePermission(PrincipleContext.FromUserAuthObject(jsonQueryRequest.headers.user, null, jsonQueryRequest.headers.roles)));

                _logManager.LogDebug(executeAPIEventName, "Received response for settings query.");
                return settingsResponse;
            }
            catch (MissingQueryHeadersException ex1)
            {
                // Logs the raw query rather than a request id, since the headers are absent.
                _logManager.LogError("QueryMissingHeaders", "failed to parse query headers", new List<Tuple<string, object>>()
                    {
                        Tuple.Create<string, object>("API",API_NAME),
                        Tuple.Create<string, object>("requestJson", query)
                    });

                // Mapped to MissingHeaders; this catch comes before the general one, so missing
                // headers never receive code 413.
                throw new MonitorSolveException(ex1.Message, Convert.ToInt32(SolveMonitorErrorCode.MissingHeaders));
            }
            catch (Exception ex2)
            {
                _logManager.LogError(executeAPIEventName, "failed to process query: " + ex2.Message, new List<Tuple<string, object>>()
                {
                    Tuple.Create<string, object>("API",API_NAME),
                    Tuple.Create<string, object>("requestId", jsonQueryRequest?.headers?.requestId),
                    Tuple.Create<string, object>("errorMsg", ex2.Message),
                    Tuple.Create<string, object>("stackTrace", ex2.StackTrace)
                });

                // Any other failure, parse errors included, is rethrown with the fixed code 413
                // and the original message.
                throw new MonitorSolveException(ex2.Message, 413);
            }
            finally
            {
                // Runs on success and failure alike, even when no RecievedQuery was reported;
                // requestId is null if parsing failed.
                QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery",null,null,Tuple.Create<string, object>("API",API_NAME),Tuple.Create<string, object>("requestId", jsonQueryRequest?.headers?.requestId));
            }
        }
    }
}
