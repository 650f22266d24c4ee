/*
 * Handles the "validateCredentials" websocket API synchronously: the query object is parsed into a
 * ValidateCredentialsRequest, passed to a cluster JSON validate-credentials provider created in
 * the constructor, and the response is stamped with the request's requestId and returned as a
 * JToken. Performance events at receipt and return carry the requestId and MonitorId. A request
 * without headers fails with the MissingHeaders code, and any other failure is logged with its
 * stack trace and rethrown as MonitorSolveException code 413.
 */
using log4net;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.Presets;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class WebSocketValidateCredentialsProvider : WebSocketProvider
    {
        private const string APINAME = "validateCredentials";
        private readonly IJsonValidateCredentialsProvider _jsonDataProvider;

        public WebSocketValidateCredentialsProvider(IPresetResolver presetResolver)
            : base(presetResolver, LogManager.GetLogger(typeof(WebSocketValidateCredentialsProvider)))
        {
            APIName = APINAME;
            // The provider is created here rather than injected, so the constructor needs only the
            // preset resolver.
            _jsonDataProvider = new JsonProviders.ClusterJsonValidateCredentialsProvider();
            
        }

        protected override object Execute(object query)
        {
            ValidateCredentialsRequest request = null;
            try
            {
                // A null query becomes an empty string, which JObject.Parse rejects, ending as
                // code 413.
                var queryJson = query?.ToString() ?? "";
                _logManager.LogDebug(executeAPIEventName, "Received query, creating response (WebSocketValidateCredentialsProvider).");
                var jsonRequest = JObject.Parse(queryJson);
               
                request = jsonRequest.ToObject<ValidateCredentialsRequest>();
                
                // Checked inside the try so the dedicated catch maps it to MissingHeaders; request
                // is already assigned, so the finally block can still log its MonitorId.
                if (request.headers == null)
                {
                    throw new MissingQueryHeadersException("Request is missing headers.");
                }
                
                QueryAPIPerformanceLogger.ReportEventExplicitly(
                    "RecievedQuery",
                    default(String),
                    default(String),
                    new Tuple<string, Object>("API", APIName),
                    new Tuple<string, Object>("requestId", request.headers.requestId),
                    new Tuple<string, Object>("MonitorId", request.MonitorId));

                        
                ValidateCredentialsResponse result = _jsonDataProvider.ValidateCredentials(request);

                // Copies the requestId onto the response so the caller can match it to its
                // request; a null result would throw here and end as code 413.
                result.requestId = request.headers.requestId;

                var finalReturn = JToken.FromObject(result);
                
                _logManager.LogDebug(executeAPIEventName, "Received response for settings query.");
                return finalReturn;
            }
            catch (MissingQueryHeadersException ex)
            {
                // Unlike the general catch, this log carries only the API name, since a request
                // without headers has no requestId to read.
                _logManager.LogError("QueryMissingHeaders", "failed to parse query headers", new List<Tuple<string, object>>
                                {
                                    Tuple.Create<string, object>("API", APIName)
                                });
                
                throw new MonitorSolveException(ex.Message, Convert.ToInt32(SolveMonitorErrorCode.MissingHeaders));
            }
            catch (Exception ex)
            {
                _logManager.LogError(executeAPIEventName, 
                                    "failed to process query: " + ex.Message,
                                    new List<Tuple<string, object>>
                                        {
                                            Tuple.Create<string, object>("API", APIName),
                                            Tuple.Create<string, object>("requestId", request?.headers?.requestId),
                                            Tuple.Create<string, object>("errorMsg", ex.Message),
                                            Tuple.Create<string, object>("stackTrace", ex.StackTrace),
                                        });

                throw new MonitorSolveException(ex.Message, 413);
            }
            finally
            {
                // Runs on every exit; requestId and MonitorId are null when parsing failed before
                // request was set.
                QueryAPIPerformanceLogger.ReportEventExplicitly(
                    "ReturnFromQuery",
                    default(String),
                    default(String),
                    new Tuple<string, Object>("API", APIName),
                    new Tuple<string, Object>("requestId", request?.headers?.requestId),
                    new Tuple<string, Object>("MonitorId", request?.MonitorId));
			}
        }
    }
}
