/*
 * Declares the conversion step that turns gateway page descriptions and partition query results
 * into the local page and record-result types, each tagged with the node it came from.
 */
using ClusterGateway;
using ClusterGateway.Pages;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation
{
    using IPageInfo = ClusterGateway.Pages.IPageInfo;

    public interface IGatewayAdapter
    {
        IPageInfo ConvertToIPageInfo(string partitionId, string node, DatasetPageInfo datasetPageInfo);
        PartitionQueryResult<ZalriVioRecordData> ConvertToIPartitionQueryResult(RemoteDataAccess.PartitionQueryResult res, string node);
    }
}
