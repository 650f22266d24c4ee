using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    /// <summary>
    /// Asks the node that holds a cached query for one page of its results, shaped by the query
    /// request it came from.
    /// </summary>
    public class CollectQueryDataRequest : BaseJsonRequest
    {
        public string NodeId { get; set; }

        public string QueryCacheId { get; set; }

        public int Offset { get; set; }

        public int Count { get; set; }

        public QueryJsonRequest QueryJsonRequest { get; set; }
    }
}
