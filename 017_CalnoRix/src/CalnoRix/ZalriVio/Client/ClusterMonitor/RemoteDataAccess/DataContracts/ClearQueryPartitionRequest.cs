namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    /// <summary>
    /// Asks that the cached partition of a query be dropped on the node that holds it.
    /// </summary>
    public class ClearQueryPartitionRequest : BaseJsonRequest
    {
        public string NodeId { get; set; }

        public string QueryCacheId { get; set; }
    }
}
