/*
 * Turns a topology JSON request into a JSON response token by picking a single-node search or an
 * all-nodes search on the topology provider. TopologyJson maps the request to drilldown parameters
 * through the converter, checks the user context, and lets the topology provider resolve the node
 * id into the query options. It then searches, maps the resulting dataset back to a JObject, and
 * wraps it with totals, timing and the request id. Exceptions raised inside the try block become
 * an error code and message on the same response contract, and are reported to the performance
 * logger instead of propagating.
 */
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using System;
using System.Diagnostics;
using System.Linq;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public class ClusterJsonTopologyProvider : ClusterJsonProvider, IJsonTopologyProvider
    {
        private readonly ClusterTopologyProvider _clusterTopologyProvider;
        private readonly ITopologyJsonConverter _topologyJsonConverter;
        /// <summary>
        /// Log name that the error path passes to the performance logger for this query kind.
        /// </summary>
        private const string QueryLogName = "TopologyPerformance";

        /// <summary>
        /// Gives the base class a logger named after this type; the _log used in the error path
        /// comes from that base.
        /// </summary>
        public ClusterJsonTopologyProvider(ClusterTopologyProvider clusterTopologyProvider, ITopologyJsonConverter jsonConverter) : base(log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType?.Name))
        {
            _clusterTopologyProvider = clusterTopologyProvider;
            _topologyJsonConverter = jsonConverter;
        }

        public JToken TopologyJson(TopologyJsonRequest request)
        {
            // Created before the try so every catch block can fill in error details on the same
            // instance.
            JsonResponseInfo responseContract = new JsonResponseInfo();
            Stopwatch sw = Stopwatch.StartNew();
            QueryJsonOptions queryJsonOptions = null;
            DrilldownParams drilldownParams = null;

            JObject jsonDataObj = null;
            Stopwatch objConvertTimeSw = Stopwatch.StartNew();

            {

                try
                {
                    var topologyResponse = new TopologyResponse();
                    // A missing body or missing options falls back to default options with
                    // compression off.
                    queryJsonOptions = request.body?.options;
                    if (queryJsonOptions == null)
                    {
                        queryJsonOptions = new QueryJsonOptions();
                        queryJsonOptions.isCompressed = false;
                    }

                    // If mapping throws, drilldownParams stays null, which is why the error helper
                    // reads it only through null-conditionals.
                    drilldownParams = _topologyJsonConverter.Map(request);
                    ValidateSettings(drilldownParams.UserContext);
                    // The nodeId and drillDownOrigin checked next are read only after this call
                    // has seen the options.
                    _clusterTopologyProvider.ResolveQueryNodeId(drilldownParams.Table, drilldownParams.Schema, queryJsonOptions);

                    // Priority is an explicit nodeId, then a drill-down origin with an all-nodes
                    // fallback, then an all-nodes search.
                    if (!string.IsNullOrEmpty(queryJsonOptions.nodeId))
                    {
                        topologyResponse = _clusterTopologyProvider.SearchSingleNode(queryJsonOptions.nodeId, responseContract, drilldownParams, request?.body?.objectType);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(queryJsonOptions.drillDownOrigin))
                        {
                            topologyResponse = _clusterTopologyProvider.SearchSingleNode(queryJsonOptions.drillDownOrigin, responseContract, drilldownParams, request?.body?.objectType);
                            // The fallback replaces the origin result only when that result is
                            // null or empty and SearchAllNodes returns true; otherwise the empty
                            // origin result is kept.
                            if ((topologyResponse.Dataset == null || !topologyResponse.Dataset.Any())
                                && _clusterTopologyProvider.SearchAllNodes(drilldownParams, responseContract, request?.body?.objectType, out TopologyResponse tr))
                            {
                                topologyResponse = tr;
                            }
                        }
                        else
                        {
                            // When SearchAllNodes returns false, the empty TopologyResponse
                            // created above is kept, so Total becomes 0.
                            if (_clusterTopologyProvider.SearchAllNodes(drilldownParams, responseContract, request?.body?.objectType, out TopologyResponse tr))
                            {
                                topologyResponse = tr;
                            }
                        }

                    }

                    // Total counts raw dataset rows before mapping; Returned counts properties of
                    // the mapped JObject, so the two numbers can differ.
                    responseContract.Total = topologyResponse.Dataset?.Length ?? 0;
                    objConvertTimeSw.Restart();
                    jsonDataObj = AttachMappedJsonToResponse(topologyResponse, drilldownParams, queryJsonOptions);

                    responseContract.Returned = jsonDataObj.Count;
                }
                catch (GetDSUserFailedException ex)
                {
                    responseContract = SetErrorInfoToResponseContract(responseContract: responseContract, drilldownParams: drilldownParams, ex, Convert.ToInt32(SolveMonitorErrorCode.DSUserNotFound));
                }
                catch (EvaluationFailedException ex)
                {
                    responseContract = SetErrorInfoToResponseContract(responseContract: responseContract, drilldownParams: drilldownParams, ex, Convert.ToInt32(SolveMonitorErrorCode.UseSolveNotAllowed));
                }
                catch (Exception e)
                {
                    responseContract = SetErrorInfoToResponseContract(responseContract: responseContract, drilldownParams: drilldownParams, e, Convert.ToInt32(SolveMonitorErrorCode.GeneralQueryFailure));
                }
                // If the failure happened before options were set, queryJsonOptions is null and
                // the response is sent uncompressed.
                bool needToCompress = queryJsonOptions?.isCompressed ?? false;
                // Stats are kept if something already set them, so only driverTime is added.
                responseContract.Stats = responseContract.Stats ?? new ExecutionStats();
                // driverTime covers the whole request up to this point, including any error
                // handling.
                responseContract.Stats.driverTime = sw.ElapsedMilliseconds;
                responseContract.CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);
                responseContract.RequestId = request.headers.requestId;
                // After a failure before mapping, jsonDataObj is still null when it reaches the
                // response builder.
                var jsonResponseBody = CreateResponseJToken(responseContract, jsonDataObj, needToCompress);
                objConvertTimeSw.Stop();
                return jsonResponseBody;
            }
        }

        /// <summary>
        /// Returns an empty JObject when the response or its dataset is null, so Returned becomes 0
        /// rather than failing.
        /// </summary>
        private JObject AttachMappedJsonToResponse(TopologyResponse topologyResponse, DrilldownParams drilldownParams, QueryJsonOptions queryJsonOptions)
        {
            JObject jsonDataObj = new JObject();
            if (topologyResponse?.Dataset != null)
            {
                jsonDataObj = _topologyJsonConverter.Map(topologyResponse.Dataset, drilldownParams, queryJsonOptions);
            }
            return jsonDataObj;
        }

        /// <summary>
        /// Handle the exception,
        /// build the correct JSON error response
        /// and report failure to query stats
        /// </summary>
        /// <param name="responseContract"></param>
        /// <param name="drilldownParams"></param>
        /// <param name="exception"></param>
        private JsonResponseInfo SetErrorInfoToResponseContract(JsonResponseInfo responseContract, DrilldownParams drilldownParams, Exception exception, int errorCode = -1)
        {
            if (responseContract == null)
            {
                responseContract = new JsonResponseInfo();
            }

            responseContract.Success = false;
            // Error holds the message and the stack trace, joined by CRLF.
            responseContract.Error = exception.Message + "\r\n" + exception.StackTrace;
            responseContract.ErrorCode = errorCode;
            _log.Error(responseContract.Error);

            // The objectType, objectGuid and requestId values come out null when drilldownParams
            // was never mapped.
            QueryAPIPerformanceLogger.ReportError("Error", QueryLogName,
                null,
                   Tuple.Create<string, object>("objectType", drilldownParams?.cuEntityType.ToString())
                  , Tuple.Create<string, object>("objectGuid", drilldownParams?.KeyValue.ToString())
                  , Tuple.Create<string, object>("requestId", drilldownParams?.requestId)
                  , Tuple.Create<string, object>("errorMsg", exception.Message)
                  , Tuple.Create<string, object>("errorCode", responseContract.ErrorCode)
                  , Tuple.Create<string, object>("stackTrace", exception.StackTrace)
                 );
            return responseContract;
        }
    }
}
