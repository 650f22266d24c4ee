namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// Names the partition of a continual query and the token of the query it belongs to.
    /// </summary>
    public interface IContinualQueryPartitionInfoRequest
    {
        string PartitionID { get; set; }

        string QueryToken { get; set; }
    }
}
