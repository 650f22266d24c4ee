/*
 * Translates remote data-access results into the shapes the cluster gateway expects, without I/O
 * or shared state. Page metadata is wrapped in a GatewayPageInfo, and partition query results are
 * copied field by field into the gateway's generic result type.
 */
using ClusterGateway.Pages;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation
{
    using IPageInfo = ClusterGateway.Pages.IPageInfo;

    public class GatewayAdapter :  IGatewayAdapter
    {
        public GatewayAdapter(){}

        /// <summary>
        /// The partition id becomes the page's QueryCacheId, the same way
        /// ConvertToIPartitionQueryResult maps PartitionId to QueryCacheID.
        /// </summary>
        public IPageInfo ConvertToIPageInfo(string partitionId, string node, DatasetPageInfo datasetPageInfo)
        {
            var gatewayPageInfo = new GatewayPageInfo(partitionId, node, datasetPageInfo);

            return gatewayPageInfo;
        }

        public ClusterGateway.PartitionQueryResult<ZalriVioRecordData> ConvertToIPartitionQueryResult(RemoteDataAccess.PartitionQueryResult res, string node)
        {
            // The enum cast keeps the numeric value, so both DataEmptyReason enums must give each
            // number the same meaning. The node argument supplied by the caller fills Node.
            var queryResult = new PartitionQueryResult
            {
                QueryCacheID = res.PartitionId,
                Data = res.Data,
                DataEmptyReason = (ClusterGateway.Errors.QueryDataEmptyReason)res.DataEmptyReason,
                DataFilePath = res.DataFilePath,
                elapsed = res.elapsed,
                FilterPermissionsTime = res.FilterPermissionsTime,
                GetPermissionsTime = res.GetPermissionsTime,
                PagingTime = res.PagingTime,
                ScanDBTime = res.ScannDBTime,
                Total = res.TotalItems,
                PagesInfo = res.Pages,
                Node = node,
                ScannedItems = res.ScannedItems,
                SortTime = res.SortTime,
                OwnerDriverID = res.OwnerDriverID,
                ContinualQueryResult = res.ContinualQueryResult
            };

            return queryResult;
        }
    }
}
