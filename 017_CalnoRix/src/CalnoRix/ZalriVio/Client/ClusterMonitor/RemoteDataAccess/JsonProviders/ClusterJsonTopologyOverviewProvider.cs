/*
 * Answers partial-folder and overview-topology queries as JSON. It maps a request to QueryParams,
 * fetches one record from the node serving folder aggregation (or, in independent-site mode, from
 * the site's global aggregator), and turns that record into JSON objects. Both public entry points
 * time this work and report it with the request id and the local node. GetPartialFolderJson is the
 * shared path: it validates settings, runs a supplied fetch function, filters each record to the
 * requested fields, maps it, and may rename topology fields or group objects by node. Exceptions
 * raised along the way become an error response whose code depends on the exception type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using FolderTreeSync;
using paClient.ClusterMonitor.Client;
using log4net;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public class ClusterJsonTopologyOverviewProvider : ClusterJsonProvider, IJsonTopologyOverviewProvider, IJsonPartialFolderDataProvider
    {
        private readonly ClusterQueryProvider _driver;
        private readonly IQueryJsonConverter _jsonConverter;
        protected MonitorCluster _cluster;
        protected IIndependentSitesHelper _independentSitesHelper;

        public ClusterJsonTopologyOverviewProvider(ClusterQueryProvider driver, IPresetResolver presetResolver, MonitorCluster cluster, IIndependentSitesHelper independentSitesHelper) : base(LogManager.GetLogger("ClusterJsonTopologyOverviewProvider"))
        {
            _cluster = cluster ?? throw new ArgumentNullException(nameof(cluster));
            _driver = driver ?? throw new ArgumentNullException(nameof(driver));
            _independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            if (presetResolver == null) throw new ArgumentNullException(nameof(presetResolver));
            // The resolver is only handed to the converter, so it is null-checked here rather than
            // stored.
            _jsonConverter = new QueryJsonConverter(presetResolver, null, null);
        }

        public JToken GetPartialFolderData(QueryJsonRequest queryRequest)
        {
            QueryParams q = _jsonConverter.Map(queryRequest);
            // An exact path match becomes the focus folder; an exact id match is used only if it
            // parses as a Guid, and otherwise it is ignored without error.
            if (QueryJsonRequestExtensions.TryGetPathExactMatch(queryRequest, out var pathArrayPlaceHolder))
                q.Focus = pathArrayPlaceHolder.value.ToString();

            if (QueryJsonRequestExtensions.TryGetIdExactMatch(queryRequest, out pathArrayPlaceHolder) &&
                Guid.TryParse(pathArrayPlaceHolder.value.ToString(), out var guidFocusedId))
                q.FocusedObjectId = guidFocusedId;

            QueryJsonOptions options = QueryJsonRequestExtensions.SetDefaults(queryRequest);
            var sw = Stopwatch.StartNew();
            // The method group resolves to the private GetPartialFolderData fetch below, which
            // passes the whole QueryParams to the provider.
            var result = GetPartialFolderJson(q, options, GetPartialFolderData);
            sw.Stop();
            QueryAPIPerformanceLogger.ReportEvent("CreatePartialFolderData", null, null,
                                                  Tuple.Create<string, object>("requestId", q.requestId),
                                                  Tuple.Create<string, object>("nodeId", _cluster.LocalNode.ID),
                                                  Tuple.Create<string, object>("nodeName", _cluster.LocalNode.BaseAddress),
                                                  Tuple.Create<string, object>("nodeTimeElapsed", sw.ElapsedMilliseconds.ToString()));
            return result;
        }

        public JToken OverviewTopology(TopologyOverviewJsonRequest request)
        {
            QueryParams q = _jsonConverter.Map(request);
            // This flag makes MapCounterContainerValuesRecords rename counter fields through
            // TopologyCountersFieldsNamesResolution.
            q.MapOverviewTopologyFieldsNames = true;
            QueryJsonOptions options = request.body?.options ?? new QueryJsonOptions();
            // Without a body or options, counters default to returning only values; when options
            // are present, the request's own options object is filled in.
            options.counters = options.counters ?? new CounterQueryOptions() { returnOnlyValue = true };
            var sw = Stopwatch.StartNew();
            var result = GetPartialFolderJson(q, options, GetOverviewTopologyData);
            sw.Stop();
            QueryAPIPerformanceLogger.ReportEvent("OverviewTopology", null, null,
                                                  Tuple.Create<string, object>("requestId", q.requestId),
                                                  Tuple.Create<string, object>("nodeId", _cluster.LocalNode.ID),
                                                  Tuple.Create<string, object>("nodeName", _cluster.LocalNode.BaseAddress),
                                                  Tuple.Create<string, object>("nodeTimeElapsed", sw.ElapsedMilliseconds.ToString()));
            return result;
        }

        public JToken GetPartialFolderJson(QueryParams q, QueryJsonOptions options, Func<QueryParams, RemoteQueryResponse> partialFolderDataProvideFunc)
        {
            var res = new QueryResponse();
            JObject[] jsons = null;
            try
            {
                // Any failure from here on is caught below, so jsons stays null and the response
                // carries only the error.
                ValidateSettings(q.UserContext);
                res = GetPartialFolderResponse(q, partialFolderDataProvideFunc);
                CounterOptionsFlag options2 = _jsonConverter.FromCounterOptions(options.counters);
                jsons = MapCounterContainerValuesRecords(res, options, q, options2);
            }
            catch (GetDSUserFailedException exp)
            {
                res = CreateErrorResponse(res, exp, SolveMonitorErrorCode.DSUserNotFound);
            }
            catch (EvaluationFailedException exp2)
            {
                res = CreateErrorResponse(res, exp2, SolveMonitorErrorCode.UseSolveNotAllowed);
            }
            catch (AgentsManagement.Stats.CustomFolderStats.FolderPathIsNotFoundException exp3)
            {
                res = CreateErrorResponse(res, exp3, SolveMonitorErrorCode.DataEmptyFolderNotFound);
            }
            catch (Exception exp4)
            {
                res = CreateErrorResponse(res, exp4, SolveMonitorErrorCode.GeneralQueryFailure);
            }
            // Compression is requested only when options exist and isCompressed is explicitly
            // true.
            return CreateResponseJToken(res.Response, jsons, options?.isCompressed == true);
        }

        private QueryResponse GetPartialFolderResponse(QueryParams q, Func<QueryParams, RemoteQueryResponse> partialFolderDataProvideFunc)
        {
            var queryResponse = new QueryResponse();
            queryResponse.Response = new QueryJsonResponse();
            if (q.Options == null)
                q.Options = new QueryOptions();
            // Forced to a single-node query whatever the caller set, creating Options first if it
            // was absent.
            q.Options.SingleNodeQuery = true;
            var remoteQueryResponse = partialFolderDataProvideFunc(q);
            queryResponse.Dataset = remoteQueryResponse.Result;
            // A null result counts as zero returned; only then is the provider's message copied
            // into Error, while Success stays true, so an empty answer is not treated as a
            // failure.
            queryResponse.Response.Returned = remoteQueryResponse.Result?.Length ?? 0;
            if (queryResponse.Response.Returned == 0)
                queryResponse.Response.Error = remoteQueryResponse.Message;
            // Current time is stamped as epoch time from UTC.
            queryResponse.Response.CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);
            queryResponse.Response.Success = true;
            return queryResponse;
        }

        private RemoteQueryResponse GetOverviewTopologyData(QueryParams q)
        {
            var provider = GetPartialFoldersProvider();
            if (provider == null)
                throw new Exception("Couldn't find 'IPartialFolderStatsProvider' service.");

            // Unlike the partial-folder fetch, only the user context and the focus path reach the
            // provider here.
            var response = provider.GetPartialFolderCounters(q.UserContext, q.Focus);
            // No data yields an empty result array with Total 0 rather than a null result.
            if (response.Data == null)
                return new RemoteQueryResponse()
                {
                    Result = new ZalriVioRecordData[0],
                    Total = 0
                };


            response.Data?.PrepareUpdatesAfterDeserializations();
            var remoteResponse = new RemoteQueryResponse();
            // The single record is wrapped in a one-element array, so Total is always 1 on this
            // path.
            remoteResponse.Result = new[] { response.Data };
            remoteResponse.Total = 1;
            return remoteResponse;
        }

        private RemoteQueryResponse GetPartialFolderData(QueryParams q)
        {
            var provider = GetPartialFoldersProvider();
            if (provider == null)
                throw new Exception("Couldn't find 'IPartialFolderStatsProvider' service.");
            var response = provider.GetPartialFolderRecordData(q);
            if (response.Data == null)
                return new RemoteQueryResponse()
                {
                    Result = new ZalriVioRecordData[0],
                    Total = 0
                };

            response.Data?.PrepareUpdatesAfterDeserializations();
            var remoteResponse = new RemoteQueryResponse();
            remoteResponse.Result = new[] { response.Data };
            remoteResponse.Total = 1;
            return remoteResponse;
        }

        /// <summary>
        /// In independent-site mode the current site's global aggregator serves the request;
        /// otherwise the folder aggregation node named by the driver is looked up in the cluster. A
        /// missing node throws, which GetPartialFolderJson reports as a general query failure.
        /// </summary>
        private IPartialFolderStatsProvider GetPartialFoldersProvider()
        {
            if (_independentSitesHelper.IsIndependentSiteMode)
            {
                var glAggNode = _independentSitesHelper.GetCurrentSiteGlobalAggregatorNode();
                if (glAggNode == null)
                    throw new Exception("The node with Global Aggregation role is missing in cluster");

                return glAggNode.GetGlobalAggregationService().Proxy;
            }
            else
            {
                var foldersNode = _driver.GetFolderAggNode();
                if (foldersNode.IsNullOrEmpty())
                    throw new Exception("The node with Folder Aggregation role is missing in cluster");
                // The driver returns only the node's identifier, which must still resolve to a
                // cluster node.
                var clusterNode = _cluster.GetNode(foldersNode);
                if (clusterNode == null)
                    throw new Exception($"Node {foldersNode} was not found on cluster");
                return clusterNode.GeFoldersAggregationService().Proxy;
            }
        }

        protected QueryResponse CreateErrorResponse(QueryResponse res, Exception exp, SolveMonitorErrorCode errorCode = SolveMonitorErrorCode.GeneralQueryFailure)
        {
            _log.Error("Error processing web query request.", exp);
            if (res.Response == null)
                res.Response = new QueryJsonResponse();
            res.Response.Success = false;
            // Error carries the exception message followed by its stack trace, separated by CRLF.
            res.Response.Error = exp.Message + "\r\n" + exp.StackTrace;
            // The error code is sent as the enum's integer value.
            res.Response.ErrorCode = Convert.ToInt32(errorCode);
            return res;
        }

        /// <summary>
        /// Builds a record with the same table name and record id that keeps only the properties
        /// whose names appear in fields, in their original order.
        /// </summary>
        private ZalriVioRecordData TransformRecordData(ZalriVioRecordData record, HashSet<string> fields)
        {
            var result = new ZalriVioRecordData(record.TableName, record.RecordId);
            result.Properties = new PropertyUpdateCollection();
            record.Properties.Where(p => fields.Contains(p.PropertyName)).ForEach(p => ((Collection<PropertyUpdate>)result.Properties).Add(p));
            return result;
        }

        private JObject[] MapCounterContainerValuesRecords(QueryResponse q, QueryJsonOptions options, QueryParams qParams, CounterOptionsFlag counterOptions)
        {
            // Field names go into a set, so duplicate requested fields collapse to one.
            var fields = qParams.Fields.Select(f => f.FieldName).ToHashSet();
            var jsons = q.Dataset?.Select(item =>
            {
                var result = TransformRecordData(item, fields);
                var res = _jsonConverter.Map(result, qParams, options, counterOptions);

                if (qParams.MapOverviewTopologyFieldsNames)
                    MapCounterContainerValuesRecordsFieldsNames(res);
                return res;
            }).Where(j => j != null).ToArray();
            // An empty array becomes null, so a query with no mappable records returns no data
            // array rather than an empty one.
            if (jsons != null && !jsons.Any())
                jsons = null;
            // With mapNodes set, objects are regrouped per node after all mapping and renaming is
            // done.
            if (options.mapNodes && jsons != null)
                jsons = MapNodesGroupsInSeparateFields(jsons);
            return jsons;
        }

        private void MapCounterContainerValuesRecordsFieldsNames(JObject jObject)
        {
            // Each known field is moved to its new name with its value unchanged. Removing and
            // re-adding places the property at the end of the object, and an existing property
            // with the new name is overwritten.
            foreach (var key in TopologyCountersFieldsNamesResolution.FieldNameToSolVEName)
            {
                if (jObject.ContainsKey(key.Key))
                {
                    var value = jObject[key.Key];
                    jObject.Remove(key.Key);
                    jObject[key.Value] = value;
                }
            }
        }

        private static JObject[] MapNodesGroupsInSeparateFields(IEnumerable<JObject> jsons)
        {
            // This relies on each object having a nodeId. For example, three objects with nodeIds
            // A, B, A become two objects: nodeId A with data holding the first and third, and
            // nodeId B with data holding the second.
            return jsons.GroupBy(j => j["nodeId"].ToObject<string>()).Select(g => new JObject
            {
                ["nodeId"] = g.Key,
                ["data"] = JToken.FromObject(g.ToArray())
            }).ToArray();
        }

        public static bool HasNonNullValues(JProperty property)
        {
            // True for any property except one named "key", provided its value is not a JSON null
            // token.
            return property.Name != "key" && property.Value.Type != JTokenType.Null;
        }
    }
}
