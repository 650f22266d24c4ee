/*
 * Runs continual cluster queries for callers and shapes their answers into QueryResponse objects.
 * QueryDataAsync makes the local node the driver and derives a logical query id. It then either
 * starts a new query through the driver manager or attaches to the one already registered, and
 * collects a result. QuerySingleNodeAsync serves a follow-up request that carries a token: it asks
 * the partition client of the token's driver node for the latest data, and can fall back to a
 * fresh local query. Both paths fill the response through UpdateQueryResponse and emit a
 * structured event through LogResult, while StopQuery asks the driver manager to close the query
 * named by the token.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.AdminUsageData;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Cursor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Factories;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.TokenGenerator;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.View;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.CommonTypes;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Security.Log;
using CalnoRix.ZalriVio.Framework.FreeVersionLimitations.RemoteData;
using CalnoRix.ZalriVio.Schema;
using ClusterGateway;
using ClusterGateway.Driver;
using ClusterGateway.Model;
using log4net;
using Microsoft.Win32.SafeHandles;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ProfileIterator;
using CalnoRix.ZalriVio.Framework.SOFlow.RemoteData;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Messages.Cache;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.Profile;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Messages.Cache.ResultsHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Messages.Cache.ResultFilters;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public partial class ContinualClusterQueryMediator : IClusterContinualQueryProvider
    {
        /// <summary>
        /// Supplies the cluster-wide query and the single-node query that QueryDataAsync hands to
        /// the driver manager as callbacks; both calls pass true as the third argument.
        /// </summary>
        private readonly IClusterQueryProvider<QueryParams, ZalriVioRecordData> _continualClusterQueryProvider;
        /// <summary>
        /// Holds the running continual queries: TryCreateQuery returns either a new or an existing
        /// query for a logical id, and CloseQueryAsync ends one.
        /// </summary>
        private readonly IContinualQueryDriverManager<QueryParams, ZalriVioRecordData> _continualQueryDriverManager;
        private readonly ILogger _queryLogger;
        /// <summary>
        /// Turns a QueryToken back into the string form returned to the caller when the driver's
        /// cache cannot be reached.
        /// </summary>
        private readonly IQueryTokenGenerator _queryTokenGenerator;
        /// <summary>
        /// Gives the per-driver partition client through which QuerySingleNodeAsync reads the
        /// latest data of a query running on another node.
        /// </summary>
        private readonly IContinualPartitionFactory<QueryParams, ZalriVioRecordData> _continualPartitionFactory;
        /// <summary>
        /// Called on every use rather than cached; its value becomes the driverId of new queries
        /// and the node id attached to returned records.
        /// </summary>
        private readonly Func<string> _getLocalNodeID;
        /// <summary>
        /// Derives the logical query id from the query parameters; the driver manager receives this
        /// id when deciding whether a query already exists.
        /// </summary>
        private readonly IIDGenerator<QueryParams, string> _queryIDGenerator;

        public ContinualClusterQueryMediator(Func<string> getLocalNodeID,
            IClusterQueryProvider<QueryParams, ZalriVioRecordData> continualClusterQueryProvider,
            IContinualQueryDriverManager<QueryParams, ZalriVioRecordData> continualQueryDriverManager,
            IIDGenerator<QueryParams, string> queryIDGenerator,
            IQueryTokenGenerator queryTokenGenerator,
            IContinualPartitionFactory<QueryParams, ZalriVioRecordData> continualPartitionFactory,
            ILogger queryLogger = null)
        {
            // Without an injected logger a QueryLogger over a log4net logger named after this
            // class is used.
            _queryLogger = queryLogger ?? new QueryLogger(LogManager.GetLogger(nameof(ContinualClusterQueryMediator)), true);
            _getLocalNodeID = getLocalNodeID;
            _continualClusterQueryProvider = continualClusterQueryProvider;
            _continualQueryDriverManager = continualQueryDriverManager;
            _queryIDGenerator = queryIDGenerator;
            _queryTokenGenerator = queryTokenGenerator;
            _continualPartitionFactory = continualPartitionFactory;
        }

        /// <summary>
        /// Callback given to the driver manager for querying one node; the manager decides when,
        /// and for which node ids, it is invoked.
        /// </summary>
        private async Task QueryNodeAsync(string nodeId, QueryParams queryParams, CancellationToken cancellationToken)
        {
            await _continualClusterQueryProvider.QuerySingleNode(nodeId, queryParams, true, cancellationToken);
        }

        /// <summary>
        /// isTokenReplaced has no effect on the query itself; it is only forwarded to LogResult as
        /// query_token_replaced.
        /// </summary>
        public async Task<QueryResponse> QueryDataAsync(QueryParams queryParams, CancellationToken cancellationToken, bool isTokenReplaced = false)
        {
            if (_queryLogger.IsDebugEnabled)
            {
                _queryLogger.Debug($"function=QueryDataAsync request_id={queryParams.requestId} queryParams={JsonConvert.SerializeObject(queryParams, Formatting.Indented)}");
            }
            var queryResponse = new QueryResponse();
            var queryJsonResponse = new QueryJsonResponse();
            queryResponse.Response = queryJsonResponse;

            // Overwrites driverId and queryId on the caller's own QueryParams, so any incoming
            // values are replaced and the caller sees the new ones after this returns.
            queryParams.Options.ContinualQueryOptions.driverId = _getLocalNodeID();
            var logicalQueryId = queryParams.Options.ContinualQueryOptions.queryId = _queryIDGenerator.Create(queryParams);
            // The lambdas capture queryParams and cancellationToken, so a query started later by
            // the manager runs with this request's parameters and cancellation.
            var query = _continualQueryDriverManager.TryCreateQuery(logicalQueryId, queryParams,
                () => _continualClusterQueryProvider.Query(queryParams, true, cancellationToken),
                x => QueryNodeAsync(x, queryParams, cancellationToken));

            // Measured time covers Start (when taken) and GetResult, and is stopped before the
            // response is built.
            var responseStopwatch = Stopwatch.StartNew();
            // A query whose ID equals this requestId is treated as created by this call and
            // started; any other ID is logged as an already existing query and is not started
            // again.
            if (query.ID == queryParams.requestId)
            {
                // The task from Start is discarded rather than awaited, so execution moves on to
                // GetResult while the query runs, and faults of that task are not observed here.
                var _ = query.Start(queryParams.requestId, cancellationToken);
            }
            else
            {
                _queryLogger.Debug($"function=QueryDataAsync request_id={queryParams.requestId} logical_query_id={logicalQueryId} query_id={query.ID} already exists in the repository");
            }

            // Passes the request id and firstResultDelay to GetResult; the same call serves both a
            // new query and one that was already running.
            var queryResult = query.GetResult(queryParams.requestId, queryParams.Options.ContinualQueryOptions.firstResultDelay);
            responseStopwatch.Stop();

            // UpdateQueryResponse marks the response successful even when queryResult carries an
            // Error or ErrorCode, so failures surface only through those fields.
            UpdateQueryResponse(queryResponse, queryResult, queryJsonResponse, queryParams);

            LogResult(logicalQueryId, queryParams.Options.ContinualQueryOptions.driverId, queryResponse, "QueryData", queryParams, query.ID, responseStopwatch, isTokenReplaced);

            if (_queryLogger.IsDebugEnabled)
            {
                _queryLogger.Debug($"function=QueryDataAsync request_id={queryParams.requestId} retVal={JsonConvert.SerializeObject(queryResponse, Formatting.Indented)}");
            }
            return queryResponse;
        }

        /// <summary>
        /// Handles a request that carries a token naming an existing query and the node driving it.
        /// </summary>
        public async Task<QueryResponse> QuerySingleNodeAsync(QueryToken queryToken, QueryParams queryParams, CancellationToken cancellationToken)
        {
            if (_queryLogger.IsDebugEnabled)
            {
                _queryLogger.Debug($"function=QuerySingleNodeAsync request_id={queryParams.requestId} queryParams={JsonConvert.SerializeObject(queryParams, Formatting.Indented)}");
            }
            var queryResponse = new QueryResponse();
            var queryJsonResponse = new QueryJsonResponse();
            queryResponse.Response = queryJsonResponse;
            Stopwatch responseStopwatch = new Stopwatch();
            try
            {
                responseStopwatch.Start();
                // The partition client is chosen by the token's DriverID and asked for the query
                // named by the token's QueryID.
                var queryResult = await _continualPartitionFactory.
                    GetContinualQueryPartitionClient(queryToken.DriverID).
                    GetLatestDataAsync(queryToken.QueryID, queryParams.requestId).ConfigureAwait(false);
                _queryLogger.Debug($"function=QuerySingleNodeAsync request_id={queryParams.requestId} query_id={queryToken.QueryID} driver_id={queryToken.DriverID} " +
                    $"queryResult.Success={queryResult.Success}");
                // Three outcomes follow: data found is returned as-is; otherwise, when forceQuery
                // is set and the failure is not a timeout, the query is rerun locally; any other
                // case returns an error that carries the token.
                if (queryResult.Success)
                {
                    responseStopwatch.Stop();
                    _queryLogger.Debug($"function=QuerySingleNodeAsync query_id={queryToken.QueryID} found in cache. duration={responseStopwatch.ElapsedMilliseconds}");

                    UpdateQueryResponse(queryResponse, queryResult, queryJsonResponse, queryParams);
                    LogResult(queryToken.QueryID, queryToken.DriverID, queryResponse, "GetResultFromDriver", queryParams, queryResult.QueryID, responseStopwatch);
                }
                else if (queryParams.Options.ContinualQueryOptions.forceQuery &&
                    //if using the token of the timeout - we don't want to run the query on the view node, because we do not know the driver node where to run the query
                    queryResult.ErrorCode != ContinualQueryErrorCodes.Timeout)
                {
                    // QueryDataAsync makes this node the driver and derives the query id again
                    // from queryParams; forceQuery is passed as isTokenReplaced, which is true on
                    // this branch.
                    _queryLogger.Debug($"function=QuerySingleNodeAsync query_id={queryToken.QueryID} not found in cache. Initiating query in current node.");
                    var queryResponseResults = await QueryDataAsync(queryParams, cancellationToken, queryParams.Options.ContinualQueryOptions.forceQuery);
                    // The response from QueryDataAsync replaces the one built here, and it already
                    // holds its own LogResult event and duration, so no second event is logged.
                    queryResponse = queryResponseResults;
                }
                else
                {
                    // Only the time of the partition-client call is measured before the error
                    // response is built.
                    responseStopwatch.Stop();
                    _queryLogger.Debug($"function=QuerySingleNodeAsync query_id={queryToken.QueryID} not found in cache. " +
                        $"View node cannot access the driver of the active continual query. " +
                        $"duration={responseStopwatch.ElapsedMilliseconds}");
                    // Hands the caller a token regenerated from the same QueryToken, so a later
                    // request can target the same query and driver again.
                    queryJsonResponse.ContinualQueryResult = new SerializableContinualQueryResult()
                    { QueryTokens = new string[] { _queryTokenGenerator.GenerateToken(queryToken) } };
                    queryJsonResponse.Success = false;
                    queryJsonResponse.Error = $"Failed to retrieve data from the active continual query cache {queryToken.QueryID} on the View Node {queryToken.DriverID}";
                    // Error code 17 marks that the active query's cache on the driver node could
                    // not be read.
                    queryJsonResponse.ErrorCode = 17;
                    LogResult(queryToken.QueryID, queryToken.DriverID, queryResponse, "QueryNotFound", queryParams, null, responseStopwatch);
                }
            }
            catch (EvaluationFailedException evaluationException)
            {
                queryJsonResponse.Success = true;//we dont want to return error result, since customer didnt cause it
                // The failing entry id travels in Error while Success stays true; ErrorCode -1
                // tells the caller the data comes from a failed evaluation.
                queryJsonResponse.Error = evaluationException.EntryId;
                queryJsonResponse.ErrorCode = -1;
            }
            catch (Exception ex)
            {
                // Any other exception yields a failed response with the exception message; neither
                // catch path calls LogResult.
                queryJsonResponse.Success = false;
                queryJsonResponse.Error = ex.Message;
                queryJsonResponse.ErrorCode = -1;
            }
            if (_queryLogger.IsDebugEnabled)
            {
                _queryLogger.Debug($"function=QuerySingleNodeAsync request_id={queryParams.requestId} query_id={queryToken.QueryID} retVal={JsonConvert.SerializeObject(queryResponse, Formatting.Indented)}");
            }
            return queryResponse;
        }

        /// <summary>
        /// Builds one verbose event from the finished response. ContinualQueryResult and both
        /// partial-data sections are read null-conditionally, so missing parts are logged as null
        /// instead of throwing. Tokens are joined with commas, giving an empty string when there
        /// are none; for example two tokens "a" and "b" are logged as "a,b". The duration is read
        /// from the stopwatch, which callers stop before calling, so it does not include logging
        /// time.
        /// </summary>
        private void LogResult(string logical_query_id, string driver_id, QueryResponse queryResult, string logMessage, QueryParams queryParams, string query_id, Stopwatch responseStopwatch, bool isTokenReplaced = false)
        {
            var JsonResponse = queryResult.Response;
            var ContinualQueryResult = JsonResponse.ContinualQueryResult;
            _queryLogger.Debug($"function=LogResult request_id={queryParams.requestId} ContinualQueryResult={JsonConvert.SerializeObject(queryResult.Response.ContinualQueryResult, Formatting.Indented)}");
            _queryLogger.VerboseEvent(
                logMessage,
                Tuple.Create<string, object>("requestId", queryParams.requestId),
                Tuple.Create<string, object>("logical_query_id", logical_query_id),
                Tuple.Create<string, object>("driver_id", driver_id),
                Tuple.Create<string, object>("partition_id", queryParams.PartitionID),
                Tuple.Create<string, object>("query_id", query_id),
                Tuple.Create<string, object>("query_token",
                    string.Join(",", ContinualQueryResult?.QueryTokens ?? Array.Empty<string>())),
                Tuple.Create<string, object>("query_token_replaced", isTokenReplaced),
                Tuple.Create<string, object>("returned", JsonResponse.Returned),
                Tuple.Create<string, object>("total_size", JsonResponse.Total),
                Tuple.Create<string, object>("percentage", ContinualQueryResult?.Percentage),
                Tuple.Create<string, object>("partial_data_warning_total_nodes", JsonResponse.PartialDataWarning?.totalNodes),
                Tuple.Create<string, object>("partial_data_warning_missing_nodes", JsonResponse.PartialDataWarning?.missingNodes),//string[]
                Tuple.Create<string, object>("partial_data_warning_nodes", JsonResponse.PartialDataWarning?.includedNodes),
                Tuple.Create<string, object>("partial_data_warning_threshold", JsonResponse.PartialDataWarning?.threshold),
                Tuple.Create<string, object>("partial_data_warning_timeout", JsonResponse.PartialDataWarning?.timeout),
                Tuple.Create<string, object>("partial_data_error_total_nodes", JsonResponse.PartialDataError?.totalNodes),
                Tuple.Create<string, object>("partial_data_error_missing_nodes", JsonResponse.PartialDataError?.missingNodes),
                Tuple.Create<string, object>("partial_data_error_nodes", JsonResponse.PartialDataError?.includedNodes),
                Tuple.Create<string, object>("partial_data_error_threshold", JsonResponse.PartialDataError?.acceptableThresholdCrossedPerc),
                Tuple.Create<string, object>("success", JsonResponse.Success),
                Tuple.Create<string, object>("error_code", JsonResponse.ErrorCode),
                Tuple.Create<string, object>("error", JsonResponse.Error),
                Tuple.Create<string, object>("current_time", JsonResponse.CurrentTime),
                Tuple.Create<string, object>("duration", responseStopwatch.ElapsedMilliseconds),
                Tuple.Create<string, object>("first_result_delay", queryParams.Options.ContinualQueryOptions.firstResultDelay)
            );
        }


        /// <summary>
        /// Copies a query result into both the JSON response and the Dataset. A null result leaves
        /// every copied field at its default and only sets Returned to 0. In every case the request
        /// id is stamped and Success is set to true at the end, overwriting any earlier value.
        /// </summary>
        private void UpdateQueryResponse(QueryResponse queryResponse, SerializableQueryResult<ZalriVioRecordData> queryResult, QueryJsonResponse queryJsonResponse, QueryParams queryParams)
        {
            if (queryResult != null)
            {
                queryJsonResponse.ContinualQueryResult = queryResult.ContinualQueryResult;
                queryResponse.Dataset = queryResult.Data;
                queryJsonResponse.Total = queryResult.Total;
                // CurrentTime is narrowed to int with an explicit cast before it is stored.
                queryJsonResponse.CurrentTime = (int)queryResult.CurrentTime;
                // Returned counts the records actually present, e.g. 25 for a 25-element Data
                // array and 0 when Data is null, independent of Total.
                queryJsonResponse.Returned = queryResult.Data?.Length ?? 0;
                queryJsonResponse.PartialDataWarning = queryResult.PartialDataWarning;
                queryJsonResponse.PartialDataError = queryResult.PartialDataError;
                queryJsonResponse.Error = queryResult.Error;
                queryJsonResponse.ErrorCode = queryResult.ErrorCode;
                queryJsonResponse.CachedResultsInfo = queryResult.CachedResultsInfo;
                queryJsonResponse.ProfilingInfo = queryResult.ProfilingInfo;
                queryJsonResponse.Stats = queryResult.Stats;
  
                if (queryParams.IncludeNodeId)
                {
                    // Tags every record with the id of the node running this code, including
                    // results that QuerySingleNodeAsync read from another driver node.
                    queryResponse.Dataset?.AddNonSerializableNodeIdProperty(_getLocalNodeID());
                }
            }
            else
            {
                queryJsonResponse.Returned = 0;
            }

            queryJsonResponse.RequestId = queryParams.requestId;
            queryJsonResponse.Success = true;
        }

        /// <summary>
        /// Closes the query named by the token in the request parameters and records a StopQuery
        /// event either way.
        /// </summary>
        public void StopQuery(QueryParams queryParams)
        {
            _queryLogger.Debug($"function=StopQuery request_id={queryParams.requestId} queryToken={JsonConvert.SerializeObject(queryParams.Options.ContinualQueryOptions.queryToken, Formatting.Indented)}");
            var sw = Stopwatch.StartNew();
            var token = queryParams.Options.ContinualQueryOptions.queryToken;
            try
            {
                // The task from CloseQueryAsync is discarded, so the stopwatch measures only the
                // synchronous part of the call and the catch only sees exceptions thrown before
                // the task is returned; a null token ends up here as a NullReferenceException.
                var _ = _continualQueryDriverManager.CloseQueryAsync(token.QueryID, token.DriverID, queryParams.requestId);
                sw.Stop();
            }
            catch (Exception ex)
            {
                // Token fields are read null-conditionally so the failure event can still be
                // written when the token itself is null.
                _queryLogger.VerboseEvent("StopQuery",
                Tuple.Create<string, object>("requestId", queryParams.requestId),
                Tuple.Create<string, object>("logical_query_id", token?.QueryID),
                Tuple.Create<string, object>("driver_id", token?.DriverID),
                Tuple.Create<string, object>("query_token", queryParams.Options.ContinualQueryOptions.queryToken),
                Tuple.Create<string, object>("duration", sw.ElapsedMilliseconds),
                Tuple.Create<string, object>("error_info", $"function=ContinualClusterQueryMediator.StopQuery siteID2QueryToken={queryParams} failed to close query. {ex}"));
                // The exception is rethrown after logging, so the caller still sees the failure.
                throw;
            }
            // The success event has the same fields as the failure event but no error_info.
            _queryLogger.VerboseEvent("StopQuery",
                Tuple.Create<string, object>("requestId", queryParams.requestId),
                Tuple.Create<string, object>("logical_query_id", token?.QueryID),
                Tuple.Create<string, object>("driver_id", token?.DriverID),
                Tuple.Create<string, object>("query_token", queryParams.Options.ContinualQueryOptions.queryToken),
                Tuple.Create<string, object>("duration", sw.ElapsedMilliseconds));
        }
    }
}
