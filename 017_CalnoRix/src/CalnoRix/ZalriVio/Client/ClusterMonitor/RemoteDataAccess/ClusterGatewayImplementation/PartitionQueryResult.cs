/*
 * Carries one partition's query output: the record data held by the base QueryResult, a reason for
 * empty data, timings for each query phase, page descriptors and the cache id and node they belong
 * to. It exposes these to the gateway through ReadData, ReadPages and ReadStats. PartitionFactory
 * turns cluster nodes into partition query providers. Connect resolves one named partition and
 * throws if the node is missing. GetPartitionsForQuery takes either all nodes or one site's nodes
 * and builds a provider for each, logging and dropping any node whose provider could not be built.
 * GetPartition is the overridable step both paths share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClusterGateway;
using ClusterGateway.Errors;
using ClusterGateway.Format;
using ClusterGateway.Pages;
using CalnoRix.ZalriVio.Schema;
using GatewayPartitionQueryResult = ClusterGateway.PartitionQueryResult<CalnoRix.ZalriVio.Schema.ZalriVioRecordData>;
using IContinualQueryResult = ClusterGateway.Model.IContinualQueryResult;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation
{
    using IPageInfo = ClusterGateway.Pages.IPageInfo;
    using QueryDataEmptyReason = ClusterGateway.Errors.QueryDataEmptyReason;
    using QueryResult = ClusterGateway.Model.QueryResult<CalnoRix.ZalriVio.Schema.ZalriVioRecordData>;

    public class PartitionQueryResult : GatewayPartitionQueryResult
    {
        private int scannedItems;
        private QueryDataEmptyReason dataEmptyReason;

        private double elapsedTime;

        private double filterPermissionsTime;

        private double getPermissionsTime;

        private double pagingTime;
        private double scanDBTime;
        private DatasetPageInfo[] pagesInfo;
        private string queryCacheId;
        private string node;
        private double sortTime;
        private ContinualQueryResult contractContinualQueryResult;

        public PartitionQueryResult() { }

        /// <summary>
        /// Each access builds a new instance with reason InitContinualQuery and empty data and
        /// pages, so ReadData and ReadPages give empty sequences rather than null.
        /// </summary>
        public static PartitionQueryResult Empty
        {
            get
            {
                var result = new PartitionQueryResult
                {
                    DataEmptyReason = QueryDataEmptyReason.InitContinualQuery,
                };
                ((QueryResult)result).Data = Array.Empty<ZalriVioRecordData>();
                result.PagesInfo = Array.Empty<DatasetPageInfo>();
                return result;
            }
        }

        public int ScannedItems { get => this.scannedItems; set => this.scannedItems = value; }
        public QueryDataEmptyReason DataEmptyReason { get => this.dataEmptyReason; set => this.dataEmptyReason = value; }

        /// <summary>
        /// Reported as Elapsed by ReadStats.
        /// </summary>
        public double elapsed { get => this.elapsedTime; set => this.elapsedTime = value; }

        public double FilterPermissionsTime { get => this.filterPermissionsTime; set => this.filterPermissionsTime = value; }

        public double GetPermissionsTime { get => this.getPermissionsTime; set => this.getPermissionsTime = value; }

        public double PagingTime { get => this.pagingTime; set => this.pagingTime = value; }
        public double ScanDBTime { get => this.scanDBTime; set => this.scanDBTime = value; }
        public DatasetPageInfo[] PagesInfo { get => this.pagesInfo; set => this.pagesInfo = value; }
        public string QueryCacheID { get => this.queryCacheId; set => this.queryCacheId = value; }
        public string Node { get => this.node; set => this.node = value; }
        public double SortTime { get => this.sortTime; set => this.sortTime = value; }

        /// <summary>
        /// Reports DataEmptyReason only when Data holds at least one record; when Data is null or
        /// empty it returns false and the enum's default value.
        /// </summary>
        public override bool HasDataEmptyReason(out QueryDataEmptyReason reason)
        {
            if(base.Data?.Any() != true)
            {
                reason = default(QueryDataEmptyReason);
                return false;
            }

            reason = DataEmptyReason;
            return true;
        }

        public ContinualQueryResult ContractContinualQueryResult
        {
            get => this.contractContinualQueryResult;
            set => this.contractContinualQueryResult = value;
        }

        /// <summary>
        /// Interface view over ContractContinualQueryResult. The setter uses an "as" cast, so
        /// assigning an IContinualQueryResult of any other type stores null, and the getter then
        /// returns null.
        /// </summary>
        public IContinualQueryResult ContinualQueryResult
        {
            get => ContractContinualQueryResult;
            set => ContractContinualQueryResult = value as ContinualQueryResult;
        }

        public override IEnumerable<ZalriVioRecordData> ReadData()
        {
            return base.Data;
        }

        /// <summary>
        /// PagesInfo is read when this method is called. Select is deferred, though, so
        /// QueryCacheID and Node are read only when the caller enumerates the pages, and each
        /// enumeration creates new GatewayPageInfo objects.
        /// </summary>
        public override IEnumerable<IPageInfo> ReadPages()
        {
            if (PagesInfo == null)
            {
                return new IPageInfo[] { };
            }

            return PagesInfo.Select(dpi => new GatewayPageInfo(
                    QueryCacheID,
                    Node,
                    dpi
                )
            );
        }

        /// <summary>
        /// Always returns exactly one stats entry. PartitionId is filled from QueryCacheID, not
        /// from Node.
        /// </summary>
        public override IEnumerable<IPartitionQueryPerfStats> ReadStats()
        {
            return new IPartitionQueryPerfStats[]
            {
                new PartitionPerfStats
                {
                    Elapsed = elapsed,
                    FilterPermissionsTime = FilterPermissionsTime,
                    GetPermissionsTime = GetPermissionsTime,
                    PagingTime = PagingTime,
                    ScannDBTime = ScanDBTime,
                    PartitionId = QueryCacheID,
                    ScannedItems = ScannedItems,
                    SortTime = SortTime,
                }
            };
        }
    }

    /// <summary>
    /// Maps partition names and query parameters onto nodes of the injected cluster and creates one
    /// query provider per node.
    /// </summary>
    public class PartitionFactory : IPartitionFactory<QueryParams,ZalriVioRecordData>
    {
        protected readonly global::ZalriVio.ClusterMonitor.Shared.DataStructure.IMonitorCluster _cluster;
        protected readonly log4net.ILog _log;

        public PartitionFactory(
            global::ZalriVio.ClusterMonitor.Shared.DataStructure.IMonitorCluster cluster,
            log4net.ILog log = null)
        {
            _cluster = cluster;
            // Falls back to a logger named "PartitionFactory" when the caller passes none.
            _log = log ?? log4net.LogManager.GetLogger("PartitionFactory");
        }

        /// <summary>
        /// Unlike GetPartitionsForQuery, this path does not catch exceptions thrown by
        /// GetPartition, so they reach the caller.
        /// </summary>
        public IPartitionQueryProvider<QueryParams, ZalriVioRecordData> Connect(string partition, QueryParams q)
        {
            var node = _cluster.GetNode(partition);

            if (node == null)
            {
                throw new Exception($"Node {partition} not found");
            }

            _log.Debug($"Node found: {partition}");
            var partitionProvider = GetPartition(node);
            _log.Debug($"Partition obtained for node: {partition}");
            return partitionProvider;
        }

        public virtual IEnumerable<IPartitionQueryProvider<QueryParams,ZalriVioRecordData>> GetPartitionsForQuery(QueryParams q)
        {
            // A null, empty or whitespace SiteId queries every cluster node; any other value
            // limits the query to that site's nodes.
            var nodesArray = string.IsNullOrWhiteSpace(q.SiteId) ? GetQueryNodes() : GetSiteNodes(q.SiteId);

            // Throws only when no nodes are selected. If every selected node fails in
            // GetPartition, the method returns an empty sequence without throwing.
            if (!nodesArray.Any())
            {
                throw new InvalidOperationException("There are no nodes in the cluster for query execution");
            }

            // The sequence is deferred: providers are built, and failures logged, only when the
            // caller enumerates it, and again on each enumeration.
            var partitionsArray = nodesArray.Select(SafeGetQueryProvider)
                .Where(tup => tup.Item2 != null)
                .Select(tup => tup.Item2);

            return partitionsArray;
        }

        protected global::ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode[] GetQueryNodes()
        {
            var nodes = _cluster.Nodes.ToArray();
            return nodes;
        }

        /// <summary>
        /// Builds the provider from the cluster node, the Proxy of its data node and a new
        /// GatewayAdapter.
        /// </summary>
        protected virtual IPartitionQueryProvider<QueryParams, ZalriVioRecordData> GetPartition(global::ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode n)
        {
            var node = n.GetDataNode();
            var partition = new PartitionQueryProvider(n, node.Proxy, new GatewayAdapter());
            return partition;
        }

        protected global::ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode[] GetSiteNodes(string siteId)
        {
            return _cluster.Nodes.GetNodesForSite(siteId).ToArray();
        }

        /// <summary>
        /// Turns a failure into a tuple with a null provider, so the filter in
        /// GetPartitionsForQuery can drop that node. The error log names the node's BaseAddress.
        /// </summary>
        private Tuple<global::ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode, IPartitionQueryProvider<QueryParams,ZalriVioRecordData>> SafeGetQueryProvider(global::ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode n)
        {
            try
            {
                var provider = GetPartition(n);
                return Tuple.Create(n, provider);
            }
            catch (Exception exc)
            {
                _log.Error("Failed to open connection to remote node " + n.BaseAddress, exc);
            }

            return Tuple.Create(n, (IPartitionQueryProvider<QueryParams, ZalriVioRecordData>) null);
        }
    }
}
