/*
 * Wraps one cluster gateway partition for paged record access and also defines the result type
 * that carries a partition's query output. Callers fetch raw records by offset and count, ask for
 * page boundaries over a range, or run a full query. A full query's raw response is handed to the
 * converter together with this node's ID. The result class holds the records, the page descriptors
 * and per-phase timings. Its ReadPages and ReadStats methods turn those into gateway page-info
 * objects and a single performance-stats entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ClusterGateway;
using ClusterGateway.Model;
using ClusterGateway.Pages;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.UMPrivateCloud.Lib.ExtensionMethods.Collections;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation
{
    /// <summary>
    /// Provide a simple one shot query capability to a cluster gateway partition.
    /// </summary>
    public partial class PartitionQueryProvider
    {
        public async Task<IReadOnlyCollection<CalnoRix.ZalriVio.Schema.ZalriVioRecordData>> CollectQueryData(string partitionId, string queryCacheId, int offset, int count)
        {
            // The request is addressed by queryCacheId; partitionId appears only in this log line.
            s_log.Debug($@"function=CollectQueryData Collecting data from partitionId={partitionId} queryCacheId={queryCacheId} with offset {offset} and count {count}");
            
            var request = new CollectQueryDataRequest
            {
                PartitionId = queryCacheId,
                Offset = offset,
                Count = count
            };
            var response = await Partition.CollectQueryData(request);

            // A null Data in the response becomes an empty array, so callers never receive null.
            return response.Data ?? Array.Empty<CalnoRix.ZalriVio.Schema.ZalriVioRecordData>();
        }

        public async Task<IReadOnlyCollection<IPageInfo>> GetPages(string queryCacheId, string partitionId, int offset, int smallestPageSize, int maxPages)
        {
            var request = new GetPagesRequest
            {
                PartitionId = queryCacheId,
                Offset = offset,
                Uppebound = offset + smallestPageSize * maxPages,
                SmallestPageSize = smallestPageSize,
                MaxPages = maxPages
            };
            var response = await Partition.GetPages(request);

            // Each returned page is wrapped with the cache ID and this provider's Node, and a null
            // Pages yields an empty list.
            return (response.Pages ?? Array.Empty<DatasetPageInfo>()).Select(datasetPageInfo => (IPageInfo)new GatewayPageInfo(queryCacheId, Node, datasetPageInfo)).ToList();
        }

        public async Task<ClusterGateway.PartitionQueryResult<ZalriVioRecordData>> Query(IPartitionQuery query)
        {
            
            // At debug level the whole query text is logged; otherwise only node and query IDs go
            // out at info level.
            if (s_log.IsDebugEnabled)
                s_log.Debug($@"function=Query Querying node_id={Node.ID} query_id={query.Options?.ContinualQueryOptions?.queryId} with query {query}");
            else
                s_log.Info($@"function=Query Querying node_id={Node.ID} query_id={query.Options?.ContinualQueryOptions?.queryId}");
            var res = await Partition.Query(query);

            // The converter receives Node.ID so the result can be tied to the node that produced
            // it.
            var result = _converter.ConvertToIPartitionQueryResult(res, Node.ID);

            return result;
        }
    }


    public class PartitionQueryResult : ClusterGateway.PartitionQueryResult<ZalriVioRecordData>
    {
        public PartitionQueryResult()
        {
        }

        /// <summary>
        /// Expression-bodied, so every read builds a fresh instance with empty arrays and the
        /// InitContinualQuery reason, hiding the base Empty.
        /// </summary>
        public new static ClusterGatewayImplementation.PartitionQueryResult Empty 
            => new ClusterGatewayImplementation.PartitionQueryResult()
            {
                DataEmptyReason = QueryDataEmptyReason.InitContinualQuery,
                Data = new ZalriVioRecordData[0],
                PagesInfo = new DatasetPageInfo[0]
            };

        public int ScannedItems { get; set; }
        public double elapsed { get; set; }
        public double FilterPermissionsTime { get; set; }
        public double GetPermissionsTime { get; set; }
        public double PagingTime { get; set; }
        public double ScanDBTime { get; set; }

        public DatasetPageInfo[] PagesInfo { get; set; }

        public string QueryCacheID { get; set; }
        public string Node { get; set; }
        public double SortTime { get; set; }

        /// <summary>
        /// A reason is reported only when Data holds at least one record; null or empty Data
        /// returns false with the default reason.
        /// </summary>
        public override bool HasDataEmptyReason(out ClusterGateway.Errors.QueryDataEmptyReason reason)
        {
            if (Data == null || !Data.Any())
            {
                reason = default(ClusterGateway.Errors.QueryDataEmptyReason);
                return false;
            }

            reason = DataEmptyReason;
            return true;
        }

        public new ContinualQueryResult ContractContinualQueryResult { get; set; }

        /// <summary>
        /// Hides the base property and stores through ContractContinualQueryResult; the `as` cast
        /// stores null for any value that is not a ContinualQueryResult.
        /// </summary>
        public new IContinualQueryResult ContinualQueryResult
        {
            get => ContractContinualQueryResult;
            set => ContractContinualQueryResult = value as ContinualQueryResult;
        }

        public override IEnumerable<ZalriVioRecordData> ReadData() => Data;

        public override IEnumerable<IPageInfo> ReadPages()
        {
            // Null PagesInfo yields an empty sequence rather than null.
            if (PagesInfo == null)
            {
                return Array.Empty<IPageInfo>();
            }

            // Lazy Select, so new GatewayPageInfo objects are built on each enumeration.
            return PagesInfo.Select(p => new GatewayPageInfo(QueryCacheID, Node, p));
        }

        /// <summary>
        /// Always one stats entry, keyed by QueryCacheID as its PartitionId, copying each timing
        /// property across.
        /// </summary>
        public override IEnumerable<IPartitionQueryPerfStats> ReadStats() =>
            new IPartitionQueryPerfStats[]
            {
                new PartitionQueryPerfStats
                {
                    Elapsed = elapsed,
                    FilterPermissionsTime = FilterPermissionsTime,
                    GetPermissionsTime = GetPermissionsTime,
                    PagingTime = PagingTime,
                    ScannDBTime = ScanDBTime,
                    PartitionId = QueryCacheID,
                    ScannedItems = ScannedItems,
                    SortTime = SortTime
                }
            };
    }
}
