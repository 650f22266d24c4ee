namespace ZalriVio.ClusterMonitor.Diagnostics
{
    /// <summary>
    /// The status a node gives one of its resources (a service, a client, an observable) in the
    /// diagnostics database, as a one-letter code.
    /// </summary>
    public enum eDiagStatus
    {
        Fault = 'F',
        Closed = 'C'
    }
}
