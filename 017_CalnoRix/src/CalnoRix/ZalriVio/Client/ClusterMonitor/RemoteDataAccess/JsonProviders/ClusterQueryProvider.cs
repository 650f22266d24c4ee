/*
 * Routes data queries to cluster nodes and keeps track of the result files they leave behind.
 * QuerySingleNode resolves a node, gets its partition provider, runs the query synchronously and
 * turns the outcome into a QueryJsonResponse. When the whole result is requested, only a file path
 * comes back, and it is registered in queryProviders as a data token. ReadQueryResults and
 * ClearQueryResults look that token up to reach the provider that wrote the file, so a token must
 * be created before either call. RedirectIfNeeds chooses a target node from the schema and table,
 * and MergeCachedResults fills gaps left by unreachable nodes from a distributed cache.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.Threading;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public partial class ClusterQueryProvider: ClusterDataProvider
    {
        /// <summary>
        /// Set up in the constructor with at most five threads running at AboveNormal priority.
        /// </summary>
        TaskExecuter taskExecutor;
        ViewNodeResultsCache resultsCache;
        /// <summary>
        /// Holds one query provider per data node, named "DataNodeService"; QuerySingleNode asks it
        /// for the queried node's partition.
        /// </summary>
        PersistentPartitionsContainer<global::ZalriVio.ClusterMonitor.IDataNodeService> dataNodePartitions;
        /// <summary>
        /// Stays null until SetVisibleSiteNodesProvider is called, and while it is null
        /// FilterVisibleNodes lets every node through.
        /// </summary>
        IVisibleSiteNodesProvider visibleSitesProvider;

        /// <summary>
        /// Provides access to the cluster's distributed database, by running queries on the cluster nodes
        /// and coalescing the query results.
        /// </summary>
        public ClusterQueryProvider(global::ZalriVio.ClusterMonitor.Shared.DataStructure.MonitorCluster cluster) : base(cluster)
        {
            taskExecutor = new TaskExecuter();
            taskExecutor.MaxThreadCount = 5;
            taskExecutor.Priority = ThreadPriority.AboveNormal;

            // The generator is handed straight to the results cache, so query ids are issued by
            // the cache it belongs to.
            var queryIdGenerator = new ContinualQuery.QueryIDGenerator();
            resultsCache = new ViewNodeResultsCache(queryIdGenerator);
            dataNodePartitions = new PersistentPartitionsContainer<global::ZalriVio.ClusterMonitor.IDataNodeService>(cluster, "DataNodeService");
        }

        /// <summary>
        /// Reads and writes the cache's result age, which MergeCachedResults also passes as the
        /// maximum age when reading the distributed cache.
        /// </summary>
        public TimeSpan ResultCacheRetention
        {
            get
            {
                return resultsCache.CachedResultAge;
            }

            set
            {
                resultsCache.CachedResultAge = value;

            }
        }

        /// <summary>
        /// The retention timer starts at once; disposing the returned container runs the registered
        /// action, which stops it again.
        /// </summary>
        public IDisposable StartRetentionTimer()
        {
            DisposableContainer container = new DisposableContainer();
            resultsCache.StartRetentionTimer();

            var disposable = container.Add(() => 
            {
                resultsCache.StopRetentionTimer(); 
            });

            return container;
        }

        /// <summary>
        /// Each node from GetQueryNodes has its data node proxy passed to the cache, which fills or
        /// reuses the entry for this user.
        /// </summary>
        public void TryRefreshCache(PrincipleContext user)
        {
            GetQueryNodes()
            .ForEach((e) => resultsCache.TryGetOrSetCache(e.GetDataNode().Proxy, user));
        }

        public QueryResponse QuerySingleNode(
            string queryToken, 
            QueryParams queryParams
            )
        {
            // Used only for timing logs; it is restarted before each measured step.
            var sw = Stopwatch.StartNew();

            QueryResponse response = new QueryResponse();
            QueryJsonResponse jsonResponse = new QueryJsonResponse();
            response.Response = jsonResponse;

            try
            {
                // Options are created on the caller's own queryParams so that the single-node flag
                // can be set, which means the caller's object is changed.
                if (queryParams.Options == null)
                {
                    queryParams.Options = new QueryOptions();
                }

                queryParams.Options.SingleNodeQuery = true;

                var node = _cluster.GetNode(queryToken);
                if (node == null)
                {
                    // This lands in the general catch below, which reports Success false with
                    // "Node not found" as the error.
                    throw new Exception("Node not found");
                }

                // Restarting here keeps the node lookup out of the GetPartition timing.
                sw.Restart();

                INodeQueryProvider provider = dataNodePartitions.GetPartition(node);
                _timingLog.Info($"QuerySingleNode GetPartition {sw.ElapsedMilliseconds} ms");

                sw.Restart();
                PartitionQueryResult result = provider.Query(queryParams).GetAwaiter().GetResult();
                _timingLog.Info($"QuerySingleNode provider.Query {sw.ElapsedMilliseconds} ms");

                // nodeTimeElapsed reads the stopwatch that has been running since the restart just
                // before provider.Query, so it covers the query plus the log call.
                QueryAPIPerformanceLogger.ReportEvent("SearchOnNode", null, null, new Tuple<string, object>("requestId", queryParams.requestId),
                    new Tuple<string, object>("nodeId", _cluster.LocalNode.ID), new Tuple<string, object>("nodeName", _cluster.LocalNode.BaseAddress), new Tuple<string, object>("sortTime", result.SortTime.ToString()),
                    new Tuple<string, object>("totalItems", result.ScannedItems.ToString()), new Tuple<string, object>("filteredItems", result.TotalItems.ToString()), new Tuple<string, object>("nodeTimeElapsed", sw.ElapsedMilliseconds.ToString()));

                sw.Stop();

                jsonResponse.Total = result.TotalItems;
                jsonResponse.CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);
                // A result with no Data array reports zero returned rows rather than failing.
                jsonResponse.Returned = result.Data?.Length ?? 0;
                jsonResponse.Success = true;
                
                // With TakeAll the rows stay in a file on the node and the caller gets a token for
                // it, or an empty token list if no file was written; otherwise the rows are
                // returned inline.
                if (queryParams.Page?.TakeAll == true)
                {
                    response.DataTokens = result.DataFilePath == null ? new List<QueryDataToken>() :
                        new List<QueryDataToken>() { CreateDataToken(node.ID, provider, result.DataFilePath) };
                }
                else
                {
                    response.Dataset = result.Data;
                }

                // ApplyEmptyReason may turn a successful response into a failure with a specific
                // error code.
                if (result.DataEmptyReason != QueryDataEmptyReason.Unknown)
                    ApplyEmptyReason(result.DataEmptyReason, response.Response);
            }
            catch (EvaluationFailedException ex)
            {
                // An evaluation failure still counts as a successful call; the entry id goes into
                // Error with code -1, unlike the general catch, which reports Success false.
                jsonResponse.Success = true;
                jsonResponse.Error = ex.EntryId;
                jsonResponse.ErrorCode = -1;
            }
            catch (Exception ex)
            {
                jsonResponse.Success = false;
                jsonResponse.Error = ex.Message;
                jsonResponse.ErrorCode = -1;
            }

            return response;
        }

        /// <summary>
        /// Checks if the table can be found on a specific node and redirecting exists in such case.
        /// </summary>
        public void RedirectIfNeeds(QueryParams q, QueryJsonOptions options)
        {
            // Nothing is redirected when there is no table or when the caller has already picked a
            // node.
            if (q.Table == null || !String.IsNullOrEmpty(options.nodeId))
                return;

            // Schema names are matched case-insensitively, so "metadata" goes to the coordinator
            // just as "Metadata" does.
            if (String.Compare(q.Schema, "Coordinator", true) == 0 || String.Compare(q.Schema, "Metadata", true) == 0 || String.Compare(q.Schema, "Information", true) == 0)
            {
                options.nodeId = _cluster.Coordinator.ID;
            }
            else if (String.Compare(q.Schema, "Config", true) == 0 && options.queryAllNodes == false)
            {
                options.nodeId = _cluster.Coordinator.ID;
            }
            else if (String.Compare(q.Schema, "Runtime", true) == 0 && (String.Compare(q.Table, "FolderSites", true) == 0 || String.Compare(q.Table, "SiteLevelPermissionCache", true) == 0))
            {
                string nodeId = GetGlobalAggNode(q.Table);
                // A null result means no node was found for the table, and the query is rejected
                // with the SiteIsNotGlobal code.
                if (nodeId == null)
                    throw new MonitorSolveException("Querying FolderSites, SiteLevelPermissionCache tables is only supported from the Global Site.", Convert.ToInt32(SolveMonitorErrorCode.SiteIsNotGlobal));
                options.nodeId = nodeId;
            }
            else if (q.Table == "Folders")
            {
                options.nodeId = GetFolderAggNode();
            }
            else if (q.Table == "GlobalRegistrationFailureEvents" || q.Table == "RegistrationFailureIncidents")
            {
                options.nodeId = GetCitrixIncidentManagerNodeId();
            }
        }

        private ClusterNode[] FilterVisibleNodes(ClusterNode[] nodes, PrincipleContext user)
        {
            // Null or empty input is returned as it is.
            if (visibleSitesProvider == null || nodes == null ||  !nodes.Any())
            {
                return nodes;
            }
                
            // Visibility is decided from the first node's SiteId alone, so the whole array is
            // either kept or replaced by an empty one.
            if (visibleSitesProvider.GetVisibleSites(user).Contains(nodes[0].SiteId))
            {
                return nodes;
            }

            return Array.Empty<ClusterNode>(); // No permmissions to access the data
        }

        public QueryResponse QueryData(QueryParams queryParams)
        {
            var sort = queryParams.Sort?.FirstOrDefault();

            // When no sort is given, results are ordered by objectId ascending.
            if (sort == null)
            {
                sort = new QuerySortParams()
                {
                    FieldName = "objectId",
                    SortDirection = QuerySortDirection.Asc
                };
            }

            // Blocks the calling thread on the async query, which cannot be cancelled.
            return QueryDataAsync(queryParams, sort, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Maps a (node id, data file path) pair to the provider that produced that file; entries
        /// are added by CreateDataToken and removed by ClearQueryResults.
        /// </summary>
        private readonly ConcurrentDictionary<Tuple<string, string>, INodeQueryProvider> queryProviders = new ConcurrentDictionary<Tuple<string, string>, INodeQueryProvider>();

        private QueryDataToken CreateDataToken(string nodeId, INodeQueryProvider queryProvider, string dataFilePath)
        {
            var token = new QueryDataToken()
            {
                NodeId = nodeId,
                DataFilePath = dataFilePath,
            };

            // If a token for the same node and path already exists, its provider is replaced by
            // the new one.
            var provider = queryProviders.AddOrUpdate(new Tuple<string, string>(token.NodeId, token.DataFilePath), queryProvider, (k, v) => queryProvider);

            return token;
        }

        private void ApplyEmptyReason(QueryDataEmptyReason dataEmptyReason, QueryJsonResponse jsonResponse)
        {
            // Only these two reasons change the response; any other reason leaves it as it is.
            switch (dataEmptyReason)
            {
                case QueryDataEmptyReason.UpnPermissions:
                    jsonResponse.Success = false;
                    jsonResponse.ErrorCode = Convert.ToInt32(SolveMonitorErrorCode.DataEmptyNoUpnPermissions);
                    break;
                case QueryDataEmptyReason.ObjectNotFound:
                    jsonResponse.Success = false;
                    jsonResponse.ErrorCode = Convert.ToInt32(SolveMonitorErrorCode.DataEmptyObjectNotFound);
                    break;
            }
        }

        private IEnumerable<ZalriVioRecordData> MergeCachedResults(QueryJsonResponse jsonResponse, DistributedPageResultCache distributedCache, IEnumerable<ZalriVioRecordData> data)
        {
            // Data is returned unchanged when no nodes are reported missing or there is no
            // distributed cache.
            if (jsonResponse.PartialDataWarning?.missingNodes == null || distributedCache == null)
                return data;

            // Collects the object ids already present, so that cached records can be checked
            // against them.
            HashSet<string> existingNodes = data.Select(a => a.GetField(ClusterSchemaDescriptor.ADMCFG_OBJECTID))
                .ToHashSet();

            var missingNodes = jsonResponse.PartialDataWarning.missingNodes.ToHashSet();

            var cachedResults = distributedCache.FromCache(jsonResponse.PartialDataWarning.missingNodes, resultsCache.CachedResultAge).ToList();

            // HashSet.Add returns false for an id it already holds, so a cached record whose
            // object id is already present is dropped. The filter runs lazily, only when the
            // merged sequence is enumerated.
            IEnumerable<ZalriVioRecordData> cachedData = cachedResults
                    .SelectMany(n => n.Data)
                    .Where(n => existingNodes.Add(n.GetField(ClusterSchemaDescriptor.ADMCFG_OBJECTID)));

            data = data.Union(cachedData);

            if (cachedResults.Count > 0)
            {
                jsonResponse.CachedResultsInfo = new CachedDataInfo()
                {
                    cachedNodes = cachedResults.Select(n => n.NodeId).ToArray(),
                    maxAgeInSeconds = (int)(DateTime.UtcNow - cachedResults.Select(n => n.UpdatedUTC).Min()).TotalSeconds,
                };
                // Adds the full Data length of each cached node, counted before duplicate records
                // are removed.
                jsonResponse.Total += cachedResults.Sum(n => n.Data?.Length ?? 0);
                cachedResults.ForEach(n => missingNodes.Remove(n.NodeId));
                jsonResponse.PartialDataWarning.missingNodes = missingNodes.ToArray();
                jsonResponse.PartialDataWarning.includedNodes += cachedResults.Count;

                // When the cache covered every missing node, the partial-data warning is removed
                // altogether.
                if (missingNodes.Count == 0)
                {
                    jsonResponse.PartialDataWarning = null;
                }
            }

            return data;
        }

        private string JoinMessages(List<string> messages)
        {
            // Messages are separated by a blank line.
            return string.Join("\r\n\r\n", messages);
        }

        IComparer CreateSortComparer(QueryParams queryParams)
        {
            // Only the first sort parameter is used; a descending sort wraps the ascending
            // comparer so that its order is reversed.
            IComparer result = new ComparableComparer();

            var args = queryParams.Sort?.FirstOrDefault();
            if (args != null)
            {
                if (args.SortDirection == QuerySortDirection.Desc)
                {
                    result = new DescendingComparer(result);
                }
            }


            return result;
        }

        /// <summary>
        /// return a node from a specific partition.
        /// </summary>
        protected virtual INodeQueryProvider GetPartition(ClusterNode n)
        {
            // The local node is queried through its direct proxy, and other nodes through a data
            // node that retries.
            if (n is ILocalClusterNode)
                return n.GetDataNode().Proxy;
            else
                return n.GetRetriableDataNode();
        }

        /// <summary>
        /// Opens the file that contains the result of the cluster-wide query as a produced earlier.
        /// </summary>
        /// <param name="dataToken">the data token that indentifies the data file</param>
        /// <returns>a read-only stream for scanning through the JSON </returns>
        public System.IO.Stream ReadQueryResults(QueryDataToken dataToken)
        {
            INodeQueryProvider provider;
            // Fails for any token that was never registered through CreateDataToken or has already
            // been cleared.
            if (!queryProviders.TryGetValue(CreateTokenKey(dataToken), out provider))
                throw new InvalidOperationException(String.Format("Data token is unknown: {0}", dataToken));

            return provider.ReadQueryResults(dataToken.DataFilePath);
        }

        public void ClearQueryResults(QueryDataToken dataToken)
        {
            var key = CreateTokenKey(dataToken);

            if (!queryProviders.TryGetValue(key, out INodeQueryProvider provider))
                throw new InvalidOperationException(String.Format("Data token is unknown: {0}", dataToken));

            // The file is cleared before the token is removed, so if ClearQueryResults throws, the
            // token stays registered.
            provider.ClearQueryResults(dataToken.DataFilePath);
            var result = queryProviders.TryRemove(key, out _);
        }

        private static Tuple<string, string> CreateTokenKey(QueryDataToken dataToken)
        {
            // Must build the same key shape as CreateDataToken, or tokens will not be found.
            return new Tuple<string, string>(dataToken.NodeId, dataToken.DataFilePath);
        }

        public void SetVisibleSiteNodesProvider(IVisibleSiteNodesProvider visibleSiteNodesProvider)
        {
            visibleSitesProvider= visibleSiteNodesProvider;
        }

        /// <summary>
        /// Like MinBy from morelinq, but also works on IEnumerable
        /// </summary>
        public static TSource GetMinSource<TSource>(IEnumerable<TSource> source, Func<TSource, IComparable> sortKeyGetter, IComparer comparer)
        {
            // An empty source returns default(TSource). The first item seeds the minimum, and a
            // null item or key makes the next item seed it again.
            var min = default(TSource);
            IComparable minKey = null;

            foreach (var item in source)
            {
                if (min == null || minKey == null)
                {
                    minKey = sortKeyGetter(item);
                    min = item;
                    continue;
                }

                IComparable currkey = sortKeyGetter(item);

                // A later item wins only when the current minimum compares greater, so on ties the
                // earlier item is kept. For example, keys 3, 1, 2 give the item with key 1, and
                // under DescendingComparer the item with key 3.
                if (comparer.Compare(minKey, currkey) > 0)
                {
                    min = item;
                    minKey = currkey;
                }
            }

            return min;
        }


        /// <summary>
        /// Reverses the behavior of an existing IComparer
        /// </summary>
        private partial class DescendingComparer : System.Collections.IComparer
        {
            /// <summary>
            /// The comparer whose order this one reverses.
            /// </summary>
            private System.Collections.IComparer inner;

            public DescendingComparer(System.Collections.IComparer inner)
            {
                this.inner = inner;
            }
        }
    }
}
