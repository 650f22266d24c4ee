using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    /// <summary>
    /// A web client's request for the page boundaries of a cached query result on one node: the
    /// range to split, the page sizes, and the query whose sort field the boundaries are shown in.
    /// </summary>
    public class GetQueryPagesRequest : BaseJsonRequest
    {
        public string NodeId { get; set; }

        public string QueryCacheId { get; set; }

        public int Offset { get; set; }

        public int UpperBound { get; set; }

        public int SmallestPageSize { get; set; }

        public int MaxPages { get; set; }

        public QueryJsonRequest QueryJsonRequest { get; set; }
    }
}
