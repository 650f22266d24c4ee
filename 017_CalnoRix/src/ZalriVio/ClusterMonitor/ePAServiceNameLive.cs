namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// Names of the coordinator's live tables; each member's name is the table name passed to the
    /// records DB (e.g. ePAServiceNameLive.Nodes.ToString() is "Nodes").
    /// </summary>
    public enum ePAServiceNameLive
    {
        Nodes,
        Partition,
        PartitionToRecord
    }
}
