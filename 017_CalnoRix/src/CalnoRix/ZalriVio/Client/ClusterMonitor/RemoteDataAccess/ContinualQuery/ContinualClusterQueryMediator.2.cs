using System;
using System.Threading.Tasks;
using ClusterGateway;
using ClusterGateway.Cluster;
using ClusterGateway.Interfaces;
using ClusterGateway.Model;
using log4net;
using Newtonsoft.Json;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Schema;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client.HorizonIntegration;
using CalnoRix.ZalriVio.Client.HorizonIntegration.Models;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public partial class ContinualClusterQueryMediator : IClusterContinualQueryProvider
    {
        /// <summary>
        /// Runs the query on the local cluster rather than reading a shared continual query; only
        /// forceQuery is passed on, so options are not used here.
        /// </summary>
        public async Task<QueryResult<ZalriVioRecordData>> QueryFromLocalContinualQuery(Schema.Query queryParams, QueryOptions options, Boolean forceQuery)
        {
            return await _cluster.Query(queryParams, forceQuery: forceQuery);
        }

        /// <summary>
        /// Overload that hands explicit query tokens to the local cluster and returns nothing;
        /// results travel through the cluster, not a return value.
        /// </summary>
        public async Task QuerySingleNodeAsync(QueryParams queryParams, string[] queryTokens, Boolean forceQuery, CounterCollection forceQueryNodeTypes)
        {
            await _cluster.QuerySingleNode(queryParams, queryTokens, forceQuery, forceQueryNodeTypes);
        }

        /// <summary>
        /// Responsible for retrieving data from an active continual query on remote driver partition
        /// If no active continual query exist to query, the driver will start a new one through here 
        /// </summary>
        /// <param name="queryParams">This function only requires the query params with it's query options;
        /// all nodes data imagined like a single continual query which provide data to all infra (delegate nodes) at once.
        /// Infra nodes are able to only request data from driver node regardless to which node the client connected
        /// We don't pass the nodes or instruction on this process; we only pass the requested LDAP query and the query options
        /// Before propagating it to the platform continual query, we generate the enrichments based on the query and options;
        /// enrichment process isn't part of queries itself as it runs locally on national level
        /// Hence, a unique query hash across queries ensure we use the correct continual query based on the query + nodes passed
        /// </param>
        /// <returns>The Query Result from the CQ partition</returns>
        public async Task<QueryResponse> QuerySingleNodeAsync(QueryParams queryParams, Boolean forceQuery, CounterCollection forceQueryNodeTypes)
        {
            // retVal and response are built up front so every path, including the catch blocks,
            // fills the same response object that gets returned.
            QueryResponse retVal = new QueryResponse();
            QueryJsonResponse response = new QueryJsonResponse();
            retVal.Response = response;

            if (_log.IsDebugEnabled)
            {
                _log.Debug($"function=QuerySingleNodeAsync request_id={queryParams.requestId} queryParams={JsonConvert.SerializeObject(queryParams, Newtonsoft.Json.Formatting.Indented)}");
            }

            // A null AllConnectionIds becomes an empty array so the generated query id is the same
            // whether the caller sent null or no ids.
            ContinualQueryParams cqParams = new ContinualQueryParams
            {
                QueryParams = queryParams.query,
                QueryOptions = queryParams.Options.ContinualQueryOptions,
                AllConnectionIds = queryParams.AllConnectionIds ?? new string[] { }
            };
            // The id is derived from query, options and connection ids together, so any change in
            // one of them selects a different continual query.
            string queryId = ContinualQueryID.Generate(cqParams);
            
            try
            {
                string driverId = ContinualQueryDriverManager.Instance.GetCqDriverForOriginalQuery(queryId);

                // Thrown on purpose so the generic catch below turns it into a failed response
                // with ErrorCode -1 instead of escaping to the caller.
                if (driverId == null) throw new Exception($"driver node not found for the original query query_id={queryId} request_id={queryParams.requestId}");

                Stopwatch stopwatchInstance = new Stopwatch();
                stopwatchInstance.Start();
                SerializableQueryResult<ZalriVioRecordData> queryResult = await _continualQueryPartitionClient.GetLatestDataAsync(queryId, queryParams.requestId);
                _log.Debug($"function=QuerySingleNodeAsync request_id={queryParams.requestId} query_id={queryId} driver_id={driverId} " +
                    $"queryResult.Success={queryResult.Success}");
                if (queryResult.Success)
                {
                    stopwatchInstance.Stop();
                    _log.Debug($"function=QuerySingleNodeAsync query_id={queryId} found in cache. duration={stopwatchInstance.ElapsedMilliseconds}");

                    FillQueryJsonResponse(retVal, queryResult, response, queryParams);
                    //Metrics
                    UpdateContinualQueryResultMetrics(queryId, driverId, retVal, "GetResultFromDriver", queryParams, queryResult.QueryID, stopwatchInstance);
                }
                else if (queryParams.Options.ContinualQueryOptions.forceQuery && queryResult.ErrorCode != ContinualQueryErrorCodes.Timeout)
                {
                    _log.Debug($"function=QuerySingleNodeAsync query_id={queryId} not found in cache. Initiating query in current node.");
                    // This replaces retVal, so response set up above is no longer the returned
                    // object on this path and no metrics are recorded for it.
                    retVal = await QueryDataAsync(queryParams, forceQueryNodeTypes, queryParams.Options.ContinualQueryOptions.forceQuery);
                }
                else
                {
                    stopwatchInstance.Stop();
                    _log.Debug($"function=QuerySingleNodeAsync query_id={queryId} not found in cache. View node cannot access the driver of the active continual query. " +
                        $"duration={stopwatchInstance.ElapsedMilliseconds}");
                    // The token lets the caller identify which continual query to start or retry
                    // when the cached result is missing.
                    response.ContinualQueryResult = new SerializableContinualQueryResult
                    {
                        QueryTokens = new[] { ContinualQueryID.GenerateToken(cqParams) }
                    };
                    response.Success = false;
                    response.Error = $"Failed to retrieve data from the active continual query cache {queryId} on the View Node {driverId}";
                    response.ErrorCode = ContinualQueryErrorCodes.QueryNotFound;
                    //Metrics
                    UpdateContinualQueryResultMetrics(queryId, driverId, retVal, "QueryNotFound", queryParams, null, stopwatchInstance);
                }
            }
            catch (EvaluationFailedException e)
            {
                // CU-9315: in order to avoid breaking the UI (after having the required fix on the browser engine side)
                //          we're turning this exception into the error below, masking the latter
                response.Success = true;
                // Success stays true here while Error carries the entry id, so callers must check
                // ErrorCode -1 to tell this case from a real success.
                response.Error = e.EntryId;
                response.ErrorCode = -1;
            }
            catch (Exception ex)
            {
                response.Success = false;
                response.Error = ex.Message;
                response.ErrorCode = -1;
            }

            // Serializing the whole result is costly, so it only happens when debug logging is on.
            if (_log.IsDebugEnabled)
            {
                _log.Debug($"function=QuerySingleNodeAsync request_id={queryParams.requestId} query_id={queryId} retVal={JsonConvert.SerializeObject(retVal, Newtonsoft.Json.Formatting.Indented)}");
            }

            return retVal;
        }
    }
}
