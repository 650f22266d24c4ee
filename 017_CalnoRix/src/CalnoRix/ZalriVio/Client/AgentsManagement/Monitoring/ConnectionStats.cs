/*
 * Abstract base for per-connection statistics that holds the identity, state, retry counts and
 * throttling error counts any derived stats type shares. Every value is a plain settable property
 * with no checks, and the strings stay null until assigned. ConnectionsStatsReport keeps these
 * objects in a list typed as this base class.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Monitoring
{
    internal abstract class ConnectionStats
    {
        private string _connectionId;
        private string _connectionName;
        private string _dataCollector;
        private string _state;
        /// <summary>
        /// RetryCount and RetryCountLastHour are stored separately, and neither is updated from the
        /// other here.
        /// </summary>
        private int _retryCount;
        private int _retryCountLastHour;
        /// <summary>
        /// Throttling error counters are kept for four resource kinds only.
        /// </summary>
        private int _machinesThrottlingErrors;
        private int _sessionsThrottlingErrors;
        private int _applicationsThrottlingErrors;
        private int _applicationInstancesThrottlingErrors;

        protected ConnectionStats() { }

        public string ConnectionId { get => _connectionId; set => _connectionId = value; }
        public string ConnectionName { get => _connectionName; set => _connectionName = value; }
        public string DataCollector { get => _dataCollector; set => _dataCollector = value; }
        public string State { get => _state; set => _state = value; }
        public int RetryCount { get => _retryCount; set => _retryCount = value; }
        public int RetryCountLastHour { get => _retryCountLastHour; set => _retryCountLastHour = value; }
        public int MachinesThrottlingErrors { get => _machinesThrottlingErrors; set => _machinesThrottlingErrors = value; }
        public int SessionsThrottlingErrors { get => _sessionsThrottlingErrors; set => _sessionsThrottlingErrors = value; }
        public int ApplicationsThrottlingErrors { get => _applicationsThrottlingErrors; set => _applicationsThrottlingErrors = value; }
        public int ApplicationInstancesThrottlingErrors { get => _applicationInstancesThrottlingErrors; set => _applicationInstancesThrottlingErrors = value; }
    }
}
