/*
 * Wraps a remote data-node service proxy so that it serves as the partition query provider for one
 * cluster node. Each method builds or forwards a request to the proxy, awaits the reply, and
 * either returns it directly or converts it through the gateway adapter. Null collections in
 * replies become empty ones. The node supplies the partition identity used in logging and result
 * conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClusterGateway;
using ClusterGateway.Pages;
using ClusterGateway.Sorting;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation
{
    using IPageInfo = ClusterGateway.Pages.IPageInfo;

    public partial class PartitionQueryProvider : IPartitionQueryProvider<QueryParams, ZalriVioRecordData>
    {
        private readonly IGatewayAdapter _gatewayAdapter;
        /// <summary>
        /// Source of PartitionId and PartitionName, and of the node ID attached to converted query
        /// results.
        /// </summary>
        private readonly ClusterNode _node;
        private readonly global::ZalriVio.ClusterMonitor.IDataNodeService _proxy;

        public PartitionQueryProvider(ClusterNode n, global::ZalriVio.ClusterMonitor.IDataNodeService proxy, IGatewayAdapter gatewayAdapter)
        {
            _node = n;
            _proxy = proxy;
            _gatewayAdapter = gatewayAdapter;
        }

        /// <summary>
        /// Static, so one logger is shared by every provider instance.
        /// </summary>
        protected static ILog s_log = LogManager.GetLogger("PartitionQueryProvider");
     
        /// <summary>
        /// Unique ID of the partition serviced by this provider.
        /// </summary>
        public string PartitionId => _node.ID;

        public string PartitionName => _node.Name;

        /// <summary>
        /// The proxy clears by queryCacheId alone; nodeId only appears in the log message.
        /// </summary>
        public async Task ClearPartition(string nodeId, string queryCacheId, CancellationToken cancellationToken)
        {
            s_log.Debug($"function=ClearPartition Clearing partition {_node.ID} with query {nodeId}");
            await _proxy.ClearPartition(queryCacheId);
        }

        public async Task<IReadOnlyCollection<ZalriVioRecordData>> CollectQueryData(string nodeId, string queryCacheId, int offset, int count,
            CancellationToken cancellationToken)
        {
            s_log.Debug( $"function=CollectQueryData Collecting data from partitionId={ nodeId } queryCacheId={ queryCacheId } with offset { offset } and count { count }");
            // The request's PartitionId field carries the queryCacheId, not the nodeId.
            var req = new CollectQueryDataRequest
            {
                PartitionId = queryCacheId,
                Offset = offset,
                Count = count,
            };
            var res = await _proxy.CollectQueryData(req);
            // A null Data from the service becomes an empty array, so callers never receive null.
            return res.Data ?? Array.Empty<ZalriVioRecordData>();
        }

        public async Task<IReadOnlyCollection<IPageInfo>> GetPages(string nodeId, string queryCacheId, int offset, int upperbound, int smallestPageSize,
            int maxPages, CancellationToken cancellationToken)
        {
            // The upper bound sent is derived rather than taken from the upperbound argument. For
            // example, offset 100, smallestPageSize 50 and maxPages 4 give 100 + 50 × 4 = 300.
            var req = new GetPagesRequest
            {
                PartitionId = queryCacheId,
                Offset = offset,
                Uppebound = offset + (smallestPageSize * maxPages),
                SmallestPageSize = smallestPageSize,
                MaxPages = maxPages
            };
            var res = await _proxy.GetPages(req);
            // Each returned page is tagged with queryCacheId and nodeId during conversion; a null
            // page list yields an empty list.
            return (res.Pages ?? Array.Empty<DatasetPageInfo>()).Select(p => _gatewayAdapter.ConvertToIPageInfo( queryCacheId, nodeId, p)).ToList();
        }

        public async Task<PartitionQueryResult<ZalriVioRecordData>> Query(QueryParams q, CancellationToken cancellationToken)
        {
            // The full query text is logged only at debug level; null-conditional access keeps the
            // log line from throwing when options are absent.
            if (s_log.IsDebugEnabled )
                s_log.Debug($"function=Query Querying node_id={this._node.ID} query_id={q.Options?.ContinualQueryOptions?.queryId} with query {q}");
            else s_log.Info( $"function=Query Querying node_id={this._node.ID} query_id={q.Options?.ContinualQueryOptions?.queryId}" );

            var pqResult = (await _proxy.Query(q));
            // The result is tagged with this provider's own node ID.
            return _gatewayAdapter.ConvertToIPartitionQueryResult(pqResult, this._node.ID);
        }
    }
}
