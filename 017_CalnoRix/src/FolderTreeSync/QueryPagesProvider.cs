/*
 * Serves the getQueryPages WebSocket API. Each incoming query is parsed from JSON into a
 * GetQueryPagesRequest and forwarded as a GetPagesRequest to the data node of the named cluster
 * node. The page descriptors that come back have their min and max values localized before they
 * are returned. An unknown node yields an unsuccessful response rather than an exception. Any
 * other failure is logged with the request id and rethrown as MonitorSolveException with code 413.
 * A performance event is reported on every return path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Schema.Properties;
using paClient.ClusterMonitor.Client;

namespace FolderTreeSync
{
    /// <summary>
    /// web socket API provider to get query pages.
    /// Sample API Request:
    /// {
    ///      "queryCacheId": "557e0cbc-fe4c-45b1-a753-84a8d37f22ee",
    ///      "offset": 0.5,
    ///      "upperBound": 0,
    ///      "smallestPageSize": 0,
    ///      "maxPages": 18446744073709551615,
    ///      "nodeId": "conv2",
    ///      "query": {
    ///          "select": [{
    ///                  "column": "memoryPassiveGb",
    ///                  "isRequired": true
    ///              },
    ///              {                  
    ///                  "column": "memoryUsagePctUsed",
    ///                  "isRequired": true
    ///              }
    ///          ],
    ///          "from": "machines",
    ///          "where": {
    ///              "all": [{
    ///                  "column": "operatingSystem",
    ///                  "operator": "contains",
    ///                  "operands": [{
    ///                      "const": "server"
    ///                  }]
    ///              }]
    ///          }
    ///      }
    ///  }
    /// Sample response:
    /// {
    ///   "success": true,
    ///   "error": null,
    ///   "errorCode": 0,
    ///   "pages": [
    ///    {
    ///      "count": 128,
    ///      "offset": 0,
    ///      "minValue": { "memoryPassiveGb":  0.06347615, "memoryUsagePctUsed":  16.087468 },
    ///      "maxValue": { "memoryPassiveGb":  2.8019187, "memoryUsagePctUsed":  26.210548 }
    ///    },
    ///    {
    ///      "count": 128,
    ///      "offset": 128,
    ///      "minValue": { "memoryPassiveGb":  0, "memoryUsagePctUsed":  20.7 },
    ///      "maxValue": { "memoryPassiveGb":  3.8868828, "memoryUsagePctUsed":  35.1778 }
    ///    },
    ///    {
    ///      "count": 64,
    ///      "offset": 256,
    ///      "minValue": { "memoryPassiveGb":  8.388608E-07, "memoryUsagePctUsed":  8.7 },
    ///      "maxValue": { "memoryPassiveGb":  7.812211, "memoryUsagePctUsed":  61.217106 }
    ///    },
    ///    {
    ///        "count": 49,
    ///        "offset": 320,
    ///        "minValue": { "memoryPassiveGb":  0, "memoryUsagePctUsed":  17.308304 },
    ///        "maxValue": { "memoryPassiveGb":  2.4978828, "memoryUsagePctUsed":  25 }
    ///    }
    ///   ]
    /// }
    /// </summary>
    internal class QueryPagesProvider : WebSocketProviderAsync
    {
        /// <summary>
        /// Both collaborators are required. APIName must be set here, before the base OnRequest
        /// uses it to register the handler on a channel.
        /// </summary>
        public QueryPagesProvider(MonitorCluster cluster, IPresetResolver presetResolver,
            IQueryJsonConverter queryJsonConverter) : base(presetResolver,
            LogManager.GetLogger("WebSocketGetQueryPagesProvider"))
        {
            _cluster = cluster ?? throw new ArgumentNullException(nameof(cluster));
            _queryJsonConverter = queryJsonConverter ?? throw new ArgumentNullException(nameof(queryJsonConverter));
            APIName = "getQueryPages";
        }

        /// <inheritdoc />
        protected override async Task<object> ExecuteAsync(object query, CancellationToken cancellationToken)
        {
            // Declared outside the try block so the catch and finally blocks can read the request
            // id. It stays null when parsing fails, which their null-conditional lookups allow
            // for.
            GetQueryPagesRequest request = null;
            try
            {
                // A null query becomes an empty string, which JObject.Parse rejects, so missing
                // input ends up in the catch block like any other malformed payload.
                request = JObject.Parse(query?.ToString() ?? "").ToObject<GetQueryPagesRequest>();
                var queryResult = await GetQueryPages(request);
                // The response object is serialized to a JToken before it goes back to the
                // channel.
                return JToken.FromObject(queryResult);
            }
            catch (Exception e)
            {
                _logManager.LogError(executeAPIEventName, "failed to process query: " + e.Message,
                    new List<Tuple<string, object>>
                    {
                    Tuple.Create<string,object>("API", APIName),
                    Tuple.Create<string,object>("requestId", request?.headers?.requestId),
                    Tuple.Create<string,object>("errorMsg" , e.Message),
                    Tuple.Create<string,object>("stackTrace", e.StackTrace)
                    });

                // Parse errors, proxy failures and mapping errors all reach the caller as the
                // original message with code 413. The stack trace is kept only in the log.
                throw new MonitorSolveException(e.Message, 413);
            }
            finally
            {
                // Runs after both success and failure; requestId is null here when parsing failed.
                QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, Tuple.Create<string, object>("API", APIName), Tuple.Create<string, object>("requestId", request?.headers?.requestId));
            }
        }

        private async Task<GetQueryPagesResponse> GetQueryPages(GetQueryPagesRequest request)
        {
            var node = _cluster.GetNode(request.NodeId);

            // A missing node is reported in the response body with Success false rather than
            // thrown, so it skips the error logging in ExecuteAsync.
            if (node == null)
            {
                return new GetQueryPagesResponse
                {
                    Success = false,
                    Error = "Node " + request.NodeId + " was not found in cluster",
                    ErrorCode = (int)SolveMonitorErrorCode.NodeWasNotFoundInCluster
                };
            }

            // Copies the paging fields one to one; QueryCacheId becomes the data node's partition
            // id.
            var getQueryPagesRequest = new GetPagesRequest
            {
                PartitionId = request.QueryCacheId,
                Offset = request.Offset,
                Uppebound = request.UpperBound,
                SmallestPageSize = request.SmallestPageSize,
                MaxPages = request.MaxPages
            };

            // The remote page call completes before the query JSON is mapped, so a mapping failure
            // surfaces only after the node has already answered.
            var getPageResponse = await node.GetDataNode().Proxy.GetPages(getQueryPagesRequest);
            var queryJsonRequest = request.QueryJsonRequest;
            // The mapped parameters and the defaulted JSON options supply the table name,
            // localization options and sort field that every page's min and max values are
            // localized with.
            var queryParams = _queryJsonConverter.Map(queryJsonRequest);
            var jsonOptions = QueryJsonRequestExtensions.SetDefaults(queryJsonRequest);

            var queryName = QueryParamsExtensions.ExtractSortField(queryParams);
            // Local function that captures jsonOptions, queryParams and queryName. A page whose
            // Min or Max is missing hands null to the localizer.
            DatasetPageInfoDataContract MapPageInfo(DatasetPageInfo p) =>
                new()
                {
                    Count = p.Count,
                    Offset = p.Offset,
                    MinValue = ReturnValueOfPropertyWithLocalizedAbsoluteNames(p.Min?.Value, jsonOptions, queryParams.Table, queryName),
                    MaxValue = ReturnValueOfPropertyWithLocalizedAbsoluteNames(p.Max?.Value, jsonOptions, queryParams.Table, queryName)
                };

            // If the node returns no page list, Pages stays null instead of becoming an empty
            // array.
            return new GetQueryPagesResponse
            {
                Success = true,
                Pages = getPageResponse.Pages?.Select(MapPageInfo).ToArray()
            };
        }

        /// <summary>
        /// Returns the localized form when TryExtractComparableValue succeeds. Otherwise it returns
        /// the raw value unchanged, so values the extractor cannot handle still reach the client as
        /// they were.
        /// </summary>
        private static object ReturnValueOfPropertyWithLocalizedAbsoluteNames(object value, QueryJsonOptions localizationOptions, string tableName, string tableInformalName)
        {
            return ComparableValueExtensions
                .TryExtractComparableValue(value, localizationOptions, tableName, tableInformalName, out var localized)
                ? localized
                : value;
        }

        private readonly MonitorCluster _cluster;
        private readonly IQueryJsonConverter _queryJsonConverter;
    }
}
