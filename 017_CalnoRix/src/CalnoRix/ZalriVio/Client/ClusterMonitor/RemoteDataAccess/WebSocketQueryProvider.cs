/*
 * Handles the "query" websocket API: a JSON request arrives as an object, is parsed into a
 * QueryJsonRequest and is answered either by the partial folder data provider or by a cluster JSON
 * query client built in the constructor. ExecuteAsync records performance events at receipt,
 * engine start, completion and return, keyed by the request's requestId, and writes debug lines
 * tagged with a fresh GUID token. Failures are logged and rethrown as MonitorSolveException, with
 * the MissingHeaders code for requests without headers and 413 for anything else. TryRefreshCache
 * only forwards to the query client.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using FolderTreeSync;
using paClient.ClusterMonitor.Client;
using log4net;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.Presets;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class WebSocketQueryProvider : WebSocketProviderAsync
    {
        private const string APINAME = "query";
        /// <summary>
        /// Built in the constructor rather than injected, so each instance gets its own cluster
        /// JSON query client.
        /// </summary>
        private readonly IRemoteDataQueryClient _queryClient;
        private readonly IJsonPartialFolderDataProvider _partialFolderDataProvider;
        private ILog queryTimingLogger = LogManager.GetLogger("QueryTimingLog");

        /// <summary>
        /// Checks four dependencies for null before composing the query client; the partial folder
        /// provider is checked after it, so a null there throws only once the client has been
        /// created.
        /// </summary>
        public WebSocketQueryProvider(CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors.IQueryJsonConverter queryJsonConverter, 
            IPresetResolver presetResolver, 
            CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.ClusterQueryProvider driver, 
            CalnoRix.ZalriVio.Client.Records.IRepositoryTree repoTree,
            ClusterGateway.Driver.ClusterQueryProvider<QueryParams, CalnoRix.ZalriVio.Schema.ZalriVioRecordData> gatewayClusterQueryProvider,
            IJsonPartialFolderDataProvider partialFolderDataProvider,
            CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.IClusterContinualQueryProvider continualQueryDriverManager)
            : base(presetResolver, LogManager.GetLogger(typeof(WebSocketQueryProvider)))
        {
            APIName = APINAME;
            
            if (queryJsonConverter == null) { throw new ArgumentNullException("queryJsonConverter"); }
            if (driver == null) { throw new ArgumentNullException("driver"); }
            if (gatewayClusterQueryProvider == null) { throw new ArgumentNullException("gatewayClusterQueryProvider"); }
            if (continualQueryDriverManager == null) { throw new ArgumentNullException("continualQueryDriverManager"); }
            
            // The same queryJsonConverter feeds the client directly and also through the
            // RecordDataConverter wrapped around it.
            _queryClient = new CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.ClusterJsonQueryProvider(
                                             driver, 
                                             queryJsonConverter, 
                                             repoTree,
                                             new RecordCsvProvider(), 
                                             new CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.RecordDataConverter(queryJsonConverter),
                                             gatewayClusterQueryProvider,
                                             continualQueryDriverManager);
            _partialFolderDataProvider = partialFolderDataProvider ?? throw new ArgumentNullException("partialFolderDataProvider");
        }

        public void TryRefreshCache(PrincipleContext user)
        {
            _queryClient.TryRefreshCache(user);
        }

        /// <summary>
        /// Runs one request from raw object to JToken result in the order parse, header check,
        /// routing, conversion, with logging around each stage and a ReturnFromQuery event on every
        /// exit path.
        /// </summary>
        protected override async Task<object> ExecuteAsync(object query, CancellationToken cancellationToken)
        {
            QueryJsonRequest request = null;
            JToken returnModel = null;
            
            try
            {
                int availableWorkerThreads;
                int availableCompletionThreads;
                int maxThreads;
                int maxCompletionPortThreads;
                            
                            
                // Thread pool headroom is logged before any parsing, so it is reported even for
                // requests that fail later.
                ThreadPool.GetAvailableThreads(out availableWorkerThreads, out availableCompletionThreads);
                ThreadPool.GetMaxThreads(out maxThreads, out maxCompletionPortThreads);
                QueryAPIPerformanceLogger.ReportEvent("ExecuteAvailabeThreads",
                    default(String),
                    default(String),
                    new Tuple<string, Object>("IOThreads", availableCompletionThreads),
                    new Tuple<string, Object>("MaxIOThreds", maxCompletionPortThreads),
                    new Tuple<string, Object>("WorkerThreads", availableWorkerThreads),
                    new Tuple<string, Object>("MaxWorkerThreads", maxThreads));
                // The token only correlates this call's debug lines and is unrelated to the
                // client's requestId.
                Guid token = Guid.NewGuid();
                var requestToken = token.ToString();
                _logManager.LogDebug(executeAPIEventName,
                                string.Format(" token:{0}  query {1} accepted", requestToken, query));
                

                var stopWatch = Stopwatch.StartNew();

                // A null query becomes an empty string, which JObject.Parse rejects, and the
                // general catch then reports it with code 413.
                var jsonRequest = JObject.Parse(query?.ToString() ?? "");
                
                // Restarting here excludes parse time, so the driverTimeElapsed at
                // QueryEngineStarted covers only deserialization and the header check.
                stopWatch.Restart();

                request = jsonRequest.ToObject<QueryJsonRequest>();

                // Thrown inside the try so the dedicated catch below maps it to the MissingHeaders
                // code instead of 413.
                if (request.headers == null)
                {
                    throw new MissingQueryHeadersException("Request is missing headers.");
                }
                
                QueryAPIPerformanceLogger.ReportEventExplicitly(
                    "RecievedQuery",
                    default(String),
                    default(String),
                    new Tuple<string, Object>("API", APINAME),
                    new Tuple<string, Object>("requestId", request.headers.requestId));
                    
                // Stores the re-serialized request JSON on the request object, which then goes to
                // whichever provider handles it and to the QueryEngineStarted event.
                request.requestJson = jsonRequest.ToString();

                QueryAPIPerformanceLogger.ReportEvent(
                    "QueryEngineStarted",
                    default(String),
                    default(String),
                    new Tuple<string, Object>("requestId", request.headers.requestId),
                    new Tuple<string, Object>("queryJson", request.requestJson),
                    new Tuple<string, Object>("driverTimeElapsed", stopWatch.ElapsedMilliseconds.ToString()));

                // Partial folder data is fetched without awaiting; every other query goes to the
                // async cluster client with the caller's cancellation token.
                if (UseQueryWebsocketAPI(request))
                {
                    returnModel = _partialFolderDataProvider.GetPartialFolderData(request);
                }
                else
                {
                    returnModel = await _queryClient.QueryJson(request, cancellationToken).ConfigureAwait(false);
                }

                // Stopped before conversion, so both the QueryFinished elapsed time and the later
                // debug line measure from after parsing to the end of the provider call.
                stopWatch.Stop();

                var finalReturn = JToken.FromObject(returnModel);

                // Indexing stats and total assumes both keys exist: a result missing either yields
                // a null token whose ToString throws, and the general catch turns that into code
                // 413.
                QueryAPIPerformanceLogger.ReportEvent(
                    "QueryFinished",
                    default(String),
                    default(String),
                    new Tuple<string, Object>("requestId", request.headers.requestId),
                    new Tuple<string, Object>("stats", finalReturn["stats"].ToString()),
                    new Tuple<string, Object>("totalItems", finalReturn["total"].ToString()),
                    new Tuple<string, Object>("driverTimeElapsed", stopWatch.ElapsedMilliseconds.ToString()));
                    
                _logManager.LogDebug(executeAPIEventName,
                                     string.Format("query [{0}] serialization finished ({1})", 
                                                   requestToken, 
                                                    stopWatch.ElapsedMilliseconds));
                return finalReturn;
            }
            catch (MissingQueryHeadersException ex)
            {
                _logManager.LogError("QueryMissingHeaders", "failed to parse query headers", new List<Tuple<string, object>>
                                {
                                    Tuple.Create<string, object>("API", APINAME),
                                    Tuple.Create<string, object>("requestJson", query)
                                });
                
                // An exception thrown from this catch is not caught by the general catch below; it
                // leaves the method after the finally block runs.
                throw new MonitorSolveException(ex.Message, Convert.ToInt32(SolveMonitorErrorCode.MissingHeaders));
            }
            catch (Exception ex)
            {
                _logManager.LogError(executeAPIEventName, 
                                    "failed to process query: " + ex.Message,
                                    new List<Tuple<string, object>>
                                        {
                                            Tuple.Create<string, object>("API", APINAME),
                                            Tuple.Create<string, object>("requestId", request?.headers?.requestId),
                                            Tuple.Create<string, object>("errorMsg", ex.Message),
                                            Tuple.Create<string, object>("stackTrace", ex.StackTrace),
                                        });
                // Every other failure, including parse errors and cancellation, becomes code 413
                // carrying the original message.
                throw new MonitorSolveException(ex.Message, 413);
            }
            finally
            {
                // Runs on success and failure alike; requestId is null here when parsing failed
                // before request was assigned.
                QueryAPIPerformanceLogger.ReportEventExplicitly(
                    "ReturnFromQuery",
                    default(String),
                    default(String),
                    new Tuple<string, Object>("API", APINAME),
                    new Tuple<string, Object>("requestId", request?.headers?.requestId));
            }
        }

        /// <summary>
        /// Chooses the partial folder path only when all three hold: the usePartialFolderData
        /// option is true, the query is a get-folders query, and it carries an exact path or id
        /// match condition. A missing options object counts as false.
        /// </summary>
        private bool UseQueryWebsocketAPI(QueryJsonRequest queryJsonRequest)
        {
            if (
                !(queryJsonRequest.body.options?.usePartialFolderData ?? false)) {return false;}

            if (!QueryJsonRequestExtensions.IsGetFoldersQuery(queryJsonRequest)){return false;}
            
            // The matched condition is discarded, since only its presence matters here.
            if (QueryJsonRequestExtensions.TryGetPathExactMatch(queryJsonRequest, out Condition _)) {return true;}
            if (QueryJsonRequestExtensions.TryGetIdExactMatch(queryJsonRequest, out Condition _)){return true;}
            
            
            return false;
        }
    }
}
