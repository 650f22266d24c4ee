namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    /// <summary>
    /// Token counters of one monitor's authentication service. They are plain fields so that the
    /// services can raise them with Interlocked.Increment; a stat model reads them.
    /// </summary>
    public class MonitorAuthStats
    {
        public int Generated;
        public int RejectedAuth;
        public int RejectedTokens;
        public int MissingTokens;
    }
}
