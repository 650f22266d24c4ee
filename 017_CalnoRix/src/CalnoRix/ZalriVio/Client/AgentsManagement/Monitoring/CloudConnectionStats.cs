/*
 * Holds one snapshot of collection statistics for a single cloud connection, adding timing and
 * request-count figures for each queried resource kind to the shared fields it inherits from
 * ConnectionStats. Each resource kind has a float time paired with an int request count, and the
 * class never derives one value from another, so whoever fills it must set every field it needs.
 * Fields left unset stay at their defaults, which are zero for the numbers and DateTime.MinValue
 * for the timestamp.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Monitoring
{
    using System;

    internal class CloudConnectionStats : ConnectionStats
    {
        /// <summary>
        /// Stays DateTime.MinValue until something assigns it, so a reader can use that value to
        /// tell that no successful collection has been recorded.
        /// </summary>
        private DateTime _lastSuccessfulCollectionTime;
        /// <summary>
        /// Set independently of the per-kind times below, so nothing guarantees it equals their
        /// sum.
        /// </summary>
        private float _totalTime;
        /// <summary>
        /// Applications time and request count: the two are set apart from each other, and the
        /// class never divides one by the other.
        /// </summary>
        private float _applicationsTime;
        private int _applicationsRequests;
        private float _applicationInstancesTime;
        private int _applicationInstancesRequests;
        private float _catalogsTime;
        private int _catalogsRequests;
        private float _cloudConnectorsTime;
        private int _cloudConnectorsRequests;
        private float _deliveryGroupsTime;
        private int _deliveryGroupsRequests;
        private float _machinesTime;
        private int _machinesRequests;
        /// <summary>
        /// Same time-and-count pairing as the other kinds; the class checks no range, so negative
        /// values are stored as given.
        /// </summary>
        private float _resourceLocationsTime;
        private int _resourceLocationsRequests;
        private float _sessionsTime;
        private int _sessionsRequests;
        private float _connectionFailureLogsTime;
        private int _connectionFailureLogsRequests;
        /// <summary>
        /// Last time-and-count pair; adding a resource kind means adding a matching field and
        /// property pair like these ones.
        /// </summary>
        private float _connectionsTime;
        private int _connectionsRequests;

        public CloudConnectionStats() { }

        public DateTime LastSuccessfulCollectionTime { get => _lastSuccessfulCollectionTime; set => _lastSuccessfulCollectionTime = value; }
        public float TotalTime { get => _totalTime; set => _totalTime = value; }
        public float ApplicationsTime { get => _applicationsTime; set => _applicationsTime = value; }
        public int ApplicationsRequests { get => _applicationsRequests; set => _applicationsRequests = value; }
        public float ApplicationInstancesTime { get => _applicationInstancesTime; set => _applicationInstancesTime = value; }
        public int ApplicationInstancesRequests { get => _applicationInstancesRequests; set => _applicationInstancesRequests = value; }
        public float CatalogsTime { get => _catalogsTime; set => _catalogsTime = value; }
        public int CatalogsRequests { get => _catalogsRequests; set => _catalogsRequests = value; }
        public float CloudConnectorsTime { get => _cloudConnectorsTime; set => _cloudConnectorsTime = value; }
        public int CloudConnectorsRequests { get => _cloudConnectorsRequests; set => _cloudConnectorsRequests = value; }
        public float DeliveryGroupsTime { get => _deliveryGroupsTime; set => _deliveryGroupsTime = value; }
        public int DeliveryGroupsRequests { get => _deliveryGroupsRequests; set => _deliveryGroupsRequests = value; }
        public float MachinesTime { get => _machinesTime; set => _machinesTime = value; }
        public int MachinesRequests { get => _machinesRequests; set => _machinesRequests = value; }
        public float ResourceLocationsTime { get => _resourceLocationsTime; set => _resourceLocationsTime = value; }
        public int ResourceLocationsRequests { get => _resourceLocationsRequests; set => _resourceLocationsRequests = value; }
        public float SessionsTime { get => _sessionsTime; set => _sessionsTime = value; }
        public int SessionsRequests { get => _sessionsRequests; set => _sessionsRequests = value; }
        public float ConnectionFailureLogsTime { get => _connectionFailureLogsTime; set => _connectionFailureLogsTime = value; }
        public int ConnectionFailureLogsRequests { get => _connectionFailureLogsRequests; set => _connectionFailureLogsRequests = value; }
        public float ConnectionsTime { get => _connectionsTime; set => _connectionsTime = value; }
        public int ConnectionsRequests { get => _connectionsRequests; set => _connectionsRequests = value; }
    }
}
