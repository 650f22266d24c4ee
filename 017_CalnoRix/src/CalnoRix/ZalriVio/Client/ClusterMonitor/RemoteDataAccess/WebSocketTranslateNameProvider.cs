/*
 * Serves the "translateName" WebSocket API. It parses the JSON query into a request that carries a
 * upn and returns the login-via-monitor manager's translation of that name as a JSON token. Each
 * call reports a received event and a returned event to the performance logger. Any failure is
 * logged and rethrown as a MonitorSolveException: missing headers get their own error code, and
 * every other error gets code 413.
 */
using ZalriVio.DataAccessLayer.Contracts;
using HorizonCommon;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.DataCollection.DataAccessLayer.DTO;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Common.EventLogging;
using CalnoRix.ZalriVio.Common.EventLogging.Models;
using CalnoRix.ZalriVio.Client.AgentsManagement.RemoteControl.CommandResult.Class;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Common.SiteStructure.Class;
using CalnoRix.Services;
using CalnoRix.UM.Clients;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// The upn property is read from the "upn" key of the request JSON.
    /// </summary>
    public class TranslateNameJsonRequest: BaseJsonRequest
    {
        [JsonProperty("upn")]
        public string Upn { get; set; }
    }

    public class WebSocketTranslateNameProvider : WebSocketProvider
    {
        private const string VISIBLE_USER_SITES_API_NAME = "translateName";

        /// <summary>
        /// The base constructor is given null as the preset resolver.
        /// </summary>
        public WebSocketTranslateNameProvider() : base(null, log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebSocketTranslateNameProvider"))
        {
            APIName = VISIBLE_USER_SITES_API_NAME;
        }

        protected override object Execute(object query)
        {
            TranslateNameJsonRequest request = null;
            try
            {
                // A null query becomes an empty string, which fails to parse and is reported as
                // error 413.
                JObject jsonReq = JObject.Parse(query?.ToString() ?? "");
                request = jsonReq.ToObject<TranslateNameJsonRequest>();

                // The null-conditional check also covers JSON whose value is the literal null, so
                // that case is reported as MissingHeaders.
                if (request?.headers == null)
                {
                    throw new MissingQueryHeadersException("Request is missing headers.");
                }

                QueryAPIPerformanceLogger.ReportEventExplicitly("RecievedQuery", null, null,
                    Tuple.Create("API", (object)APIName),
                    Tuple.Create("requestId", (object)request.headers.requestId));

                // The manager is fetched from the service directory on each call, and its result
                // is wrapped as a JToken.
                return JToken.FromObject(CalnoRix.Services.ServiceDirector.GetService<ILoginViaMonitorManager>().TranslateUserName(request.Upn));

            }
            catch (MissingQueryHeadersException ex)
            {
                _logManager.LogError("QueryMissingHeaders", "failed to parse query headers",
                    new List<Tuple<string, object>>()
                    {
                        Tuple.Create("API", (object)APIName),
                        Tuple.Create("requestJson", query),
                    });

                // MissingHeaders is kept separate from the general error 413; the general catch below
                // must stay after this one.
                throw new MonitorSolveException(ex.Message, (int)SolveMonitorErrorCode.MissingHeaders);
            }
            catch (Exception ex)
            {
                // Parsing may have failed, so request can be null here, and each field is read
                // null-conditionally.
                _logManager.LogError("TranslateError", "translate name failed",
                    new List<Tuple<string, object>>()
                    {
                        Tuple.Create("API", (object)APIName),
                        Tuple.Create("requestId", (object)request?.headers?.requestId),
                        Tuple.Create("upn", (object)request?.Upn),
                        Tuple.Create("errorMsg", (object)ex.Message),
                        Tuple.Create("stackTrace", (object)ex.StackTrace),
                    });

                throw new MonitorSolveException(ex.Message, 413);
            }
            finally
            {
                // This runs on success and on failure, so every received query is paired with a
                // return event; requestId and upn are null when parsing failed.
                QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null,
                    Tuple.Create("API", (object)APIName),
                    Tuple.Create("requestId", (object)request?.headers?.requestId),
                    Tuple.Create("upn", (object)request?.Upn));
            }
        }
    }
}
