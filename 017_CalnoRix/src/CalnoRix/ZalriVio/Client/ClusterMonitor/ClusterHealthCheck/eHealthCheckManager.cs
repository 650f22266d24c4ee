namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck
{
    /// <summary>
    /// The component a health check report comes from.
    /// </summary>
    public enum eHealthCheckManager
    {
        PartitionManager,
        RoleManager
    }
}
