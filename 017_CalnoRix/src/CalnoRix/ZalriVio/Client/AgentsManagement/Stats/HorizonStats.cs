namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    /// <summary>
    /// Holds per-connection Horizon health counters; every field starts at zero.
    /// </summary>
    public class HorizonStats
    {
        /// <summary>
        /// The total errors of the last cycle
        /// </summary>
        public int TotalErrors = 0;
        /// <summary>
        /// The max delay in sec of remote address
        /// </summary>
        public int MaxDelayInSec = 0;
        /// <summary>
        /// the longest Model Query of remote address
        /// </summary>
        public long LongestModelQuery = 0;
        /// <summary>
        /// Number of connection errors
        /// </summary>
        public int ConnectionErrors = 0;
        /// <summary>
        /// Horizon Connection Health:Connectivity Data Collection
        /// </summary>
        public int ConnectivityDataCollection = 0;
        /// <summary>
        /// Horizon Connection Health:Infrastructure Data Collection
        /// </summary>
        public int InfrastructureDataCollection = 0;
        /// <summary>
        /// Horizon Connection Health:Machine Data Collection
        /// </summary>
        public int MachineDataCollection = 0;
        /// <summary>
        /// Horizon Connection Health:Pool Data Collection
        /// </summary>
        public int PoolDataCollection = 0;
        /// <summary>
        /// Horizon Connection Health:Session Data Collection
        /// </summary>
        public int SessionDataCollection = 0;
    }
}
