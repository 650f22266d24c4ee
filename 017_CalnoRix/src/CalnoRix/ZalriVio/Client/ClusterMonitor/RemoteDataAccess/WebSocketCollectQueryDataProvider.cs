/*
 * Serves the collectQueryData API over the base web-socket provider. A JSON query is parsed into a
 * client request, the named cluster node's data node is asked for a page of records, and those
 * records are converted into the client's response shape. ExecuteAsync wraps this work: it turns
 * any failure into a logged MonitorSolveException and reports a return event in every case.
 * CollectQueryData does the node lookup, the translation to the data-node request and the record
 * conversion, using the two injected converters.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using FolderTreeSync;
using paClient.ClusterMonitor.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class WebSocketCollectQueryDataProvider : WebSocketProviderAsync
    {
        private readonly MonitorCluster _cluster;
        private readonly IQueryJsonConverter _queryJsonConverter;
        private readonly IRecordDataConverter _recordDataConverter;

        public WebSocketCollectQueryDataProvider(
            MonitorCluster cluster,
            Client.Presets.IPresetResolver presetResolver,
            IQueryJsonConverter queryJsonConverter,
            IRecordDataConverter recordDataConverter)
            : base(presetResolver, log4net.LogManager.GetLogger("WebSocketCollectQueryDataProvider")) 
        {
            // All three dependencies are required, so a null one fails construction at once
            // instead of at the first query.
            _cluster = cluster ?? throw new ArgumentNullException(nameof(cluster));
            _queryJsonConverter = queryJsonConverter ?? throw new ArgumentNullException(nameof(queryJsonConverter));
            _recordDataConverter = recordDataConverter ?? throw new ArgumentNullException(nameof(recordDataConverter));
            // Tags every log and performance entry this class writes.
            APIName = "collectQueryData";
        }

        protected override async Task<object> ExecuteAsync(object? query, CancellationToken cancellationToken)
        {
            // Declared before the try so the catch and finally can read the request id; it stays
            // null when parsing fails, so those entries then log a null id.
            DataContracts.CollectQueryDataRequest? request = null;
            try
            {
                request = JObject.Parse(query?.ToString() ?? "").ToObject<DataContracts.CollectQueryDataRequest>();
                var res = await CollectQueryData(request!);
                return JToken.FromObject(res);
            }
            catch (Exception e)
            {
                 _logManager.LogError(executeAPIEventName, "failed to process query: " + e.Message, new() { new("API", APIName), new("requestId", request?.headers?.requestId), new("errorMsg", e.Message), new("stackTrace", e.StackTrace) });
                 throw new MonitorSolveException(e.Message, 413);
            }
            finally
            {
                // Runs on success and failure alike, so each call reports exactly one
                // ReturnFromQuery event.
                QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, [new("API", APIName), new("requestId", request?.headers?.requestId)]);
            }
        }

        private async Task<DataContracts.CollectQueryDataResponse> CollectQueryData(DataContracts.CollectQueryDataRequest request)
        {
            var node = _cluster.GetNode(request.NodeId);
            // A missing node is answered with an unsuccessful response carrying code 18 rather
            // than an exception, so ExecuteAsync returns it normally.
            if (node == null)
                return new() { Success = false, Error = "Node " + request.NodeId + " was not found in cluster", ErrorCode = 18 };

            // convert from client request to data node request
            var newRequest = new CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.CollectQueryDataRequest { PartitionId = request.QueryCacheId, Offset = request.Offset, Count = request.Count };
            
            // Only the cache id, offset and count reach the data node, with the cache id sent as
            // PartitionId; the query itself is used only after the fetch, for conversion.
            var collectQueryDataResponse = await node.GetDataNode().Proxy!.CollectQueryData(newRequest);

            var queryJsonRequest = request.QueryJsonRequest!;
            var query = _queryJsonConverter.Map(queryJsonRequest);
            // The defaulted options drive both the counter flags and the record conversion below.
            var options = QueryJsonRequestExtensions.SetDefaults(queryJsonRequest);
            var requestedStatsFlags = _queryJsonConverter.FromCounterOptions(options.counters);

            return new()
            {
                Success = true,
                Data = _recordDataConverter.ConvertRecordsData(collectQueryDataResponse.Data, options, query, requestedStatsFlags)
            };
        }
    }
}
