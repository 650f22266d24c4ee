namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology
{
    /// <summary>
    /// The kind of a drill-down report: None, Pending and Done are logged as events, Active as an
    /// error.
    /// </summary>
    public enum DrillDownEventNames
    {
        None,
        Pending,
        Done,
        Active
    }
}
