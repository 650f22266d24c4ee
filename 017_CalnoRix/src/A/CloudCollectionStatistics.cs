using System;
using FolderTreeSync;

namespace A
{
    /// <summary>
    /// Plain holder of collection timings and request counts; every setter accepts any value, so
    /// callers own accumulation and resets.
    /// </summary>
    internal class CloudCollectionStatistics : ConnectionDetails
    {
        /// <summary>
        /// A null time means that kind of collection has not happened yet, rather than one that
        /// happened at the minimum date.
        /// </summary>
        private DateTime? lastFullCollectionTime;
        private DateTime? lastIncrementalCollectionTime;
        private DateTime? lastErrorCollectionTime;
        /// <summary>
        /// Reload and per-type times are floats with no unit fixed here; writers and readers must
        /// agree on the same unit.
        /// </summary>
        private float fullReloadTime;
        private float incrementalReloadTime;
        /// <summary>
        /// Counters are plain ints with no locking, so concurrent increments from several
        /// collection threads can lose updates.
        /// </summary>
        private int applicationsFullRequests;
        private int applicationsIncrementalRequests;
        private float applicationsFullTime;
        private float applicationsIncrementalTime;
        private int applicationInstancesFullRequests;
        private int applicationInstancesIncrementalRequests;
        private float applicationInstancesFullTime;
        private float applicationInstancesIncrementalTime;
        /// <summary>
        /// Catalogs, cloud connectors, delivery groups and resource locations keep only
        /// full-collection figures, with no incremental pair.
        /// </summary>
        private int catalogsFullRequests;
        private float catalogsFullTime;
        private int cloudConnectorsFullRequests;
        private float cloudConnectorsFullTime;
        private int deliveryGroupsFullRequests;
        private float deliveryGroupsFullTime;
        private int machinesFullRequests;
        private int machinesIncrementalRequests;
        private float machinesFullTime;
        private float machinesIncrementalTime;
        private int resourceLocationsFullRequests;
        private float resourceLocationsFullTime;
        private int sessionsFullRequests;
        private int sessionsIncrementalRequests;
        private float sessionsFullTime;
        private float sessionsIncrementalTime;
        private int connectionFailureLogsFullRequests;
        private int connectionFailureLogsIncrementalRequests;
        private float connectionFailureLogsFullTime;
        private float connectionFailureLogsIncrementalTime;
        private int connectionsFullRequests;
        private int connectionsIncrementalRequests;
        private float connectionsFullTime;
        private float connectionsIncrementalTime;

        /// <summary>
        /// Every field starts at its default: zero for counts and times, null for timestamps.
        /// </summary>
        public CloudCollectionStatistics() : base()
        {
        }

        /// <summary>
        /// Gets or sets the time of last full collection.
        /// </summary>
        public DateTime? LastFullCollectionTime { get => lastFullCollectionTime; set => lastFullCollectionTime = value; }
        /// <summary>
        /// Gets or sets the time of last incremental collection.
        /// </summary>
        public DateTime? LastIncrementalCollectionTime { get => lastIncrementalCollectionTime; set => lastIncrementalCollectionTime = value; }
        /// <summary>
        /// Gets or sets the time of last collection ended with an error.
        /// </summary>
        public DateTime? LastErrorCollectionTime { get => lastErrorCollectionTime; set => lastErrorCollectionTime = value; }

        /// <summary>
        /// Duration of last full collection.
        /// </summary>
        public float FullReloadTime { get => fullReloadTime; set => fullReloadTime = value; }
        /// <summary>
        /// Duration of last incremental collection.
        /// </summary>
        public float IncrementalReloadTime { get => incrementalReloadTime; set => incrementalReloadTime = value; }
        /// <summary>
        /// Number of requests made for full application collection.
        /// </summary>
        public int ApplicationsFullRequests { get => applicationsFullRequests; set => applicationsFullRequests = value; }
        /// <summary>
        /// Number of requests made for incremental application collection.
        /// </summary>
        public int ApplicationsIncrementalRequests { get => applicationsIncrementalRequests; set => applicationsIncrementalRequests = value; }
        /// <summary>
        /// Time spent on full application collection.
        /// </summary>
        public float ApplicationsFullTime { get => applicationsFullTime; set => applicationsFullTime = value; }
        /// <summary>
        /// Time spent on incremental application collection.
        /// </summary>
        public float ApplicationsIncrementalTime { get => applicationsIncrementalTime; set => applicationsIncrementalTime = value; }
        /// <summary>
        /// Number of requests made for full application instance collection.
        /// </summary>
        public int ApplicationInstancesFullRequests { get => applicationInstancesFullRequests; set => applicationInstancesFullRequests = value; }
        /// <summary>
        /// Number of requests made for incremental application instance collection.
        /// </summary>
        public int ApplicationInstancesIncrementalRequests { get => applicationInstancesIncrementalRequests; set => applicationInstancesIncrementalRequests = value; }
        /// <summary>
        /// Time spent on full application instance collection.
        /// </summary>
        public float ApplicationInstancesFullTime { get => applicationInstancesFullTime; set => applicationInstancesFullTime = value; }
        /// <summary>
        /// Time spent on incremental application instance collection.
        /// </summary>
        public float ApplicationInstancesIncrementalTime { get => applicationInstancesIncrementalTime; set => applicationInstancesIncrementalTime = value; }
        /// <summary>
        /// Number of requests made for full catalog collection.
        /// </summary>
        public int CatalogsFullRequests { get => catalogsFullRequests; set => catalogsFullRequests = value; }
        /// <summary>
        /// Time spent on full catalog collection.
        /// </summary>
        public float CatalogsFullTime { get => catalogsFullTime; set => catalogsFullTime = value; }
        /// <summary>
        /// Number of requests made for full cloud connector collection.
        /// </summary>
        public int CloudConnectorsFullRequests { get => cloudConnectorsFullRequests; set => cloudConnectorsFullRequests = value; }
        /// <summary>
        /// Time spent on full cloud connector collection.
        /// </summary>
        public float CloudConnectorsFullTime { get => cloudConnectorsFullTime; set => cloudConnectorsFullTime = value; }
        /// <summary>
        /// Number of requests made for full delivery group collection.
        /// </summary>
        public int DeliveryGroupsFullRequests { get => deliveryGroupsFullRequests; set => deliveryGroupsFullRequests = value; }
        /// <summary>
        /// Time spent on full delivery group collection.
        /// </summary>
        public float DeliveryGroupsFullTime { get => deliveryGroupsFullTime; set => deliveryGroupsFullTime = value; }
        /// <summary>
        /// Number of requests made for full machine collection.
        /// </summary>
        public int MachinesFullRequests { get => machinesFullRequests; set => machinesFullRequests = value; }
        /// <summary>
        /// Number of requests made for incremental machine collection.
        /// </summary>
        public int MachinesIncrementalRequests { get => machinesIncrementalRequests; set => machinesIncrementalRequests = value; }
        /// <summary>
        /// Time spent on full machine collection.
        /// </summary>
        public float MachinesFullTime { get => machinesFullTime; set => machinesFullTime = value; }
        /// <summary>
        /// Time spent on incremental machine collection.
        /// </summary>
        public float MachinesIncrementalTime { get => machinesIncrementalTime; set => machinesIncrementalTime = value; }
        /// <summary>
        /// Number of requests made for full resource location collection.
        /// </summary>
        public int ResourceLocationsFullRequests { get => resourceLocationsFullRequests; set => resourceLocationsFullRequests = value; }
        /// <summary>
        /// Time spent on full resource location collection.
        /// </summary>
        public float ResourceLocationsFullTime { get => resourceLocationsFullTime; set => resourceLocationsFullTime = value; }
        /// <summary>
        /// Number of requests made for full session collection.
        /// </summary>
        public int SessionsFullRequests { get => sessionsFullRequests; set => sessionsFullRequests = value; }
        /// <summary>
        /// Number of requests made for incremental session collection.
        /// </summary>
        public int SessionsIncrementalRequests { get => sessionsIncrementalRequests; set => sessionsIncrementalRequests = value; }
        /// <summary>
        /// Time spent on full session collection.
        /// </summary>
        public float SessionsFullTime { get => sessionsFullTime; set => sessionsFullTime = value; }
        /// <summary>
        /// Time spent on incremental session collection.
        /// </summary>
        public float SessionsIncrementalTime { get => sessionsIncrementalTime; set => sessionsIncrementalTime = value; }
        /// <summary>
        /// Number of requests made for full connection failure log collection.
        /// </summary>
        public int ConnectionFailureLogsFullRequests { get => connectionFailureLogsFullRequests; set => connectionFailureLogsFullRequests = value; }
        /// <summary>
        /// Number of requests made for incremental connection failure log collection.
        /// </summary>
        public int ConnectionFailureLogsIncrementalRequests { get => connectionFailureLogsIncrementalRequests; set => connectionFailureLogsIncrementalRequests = value; }
        /// <summary>
        /// Time spent on full connection failure log collection.
        /// </summary>
        public float ConnectionFailureLogsFullTime { get => connectionFailureLogsFullTime; set => connectionFailureLogsFullTime = value; }
        /// <summary>
        /// Time spent on incremental connection failure log collection.
        /// </summary>
        public float ConnectionFailureLogsIncrementalTime { get => connectionFailureLogsIncrementalTime; set => connectionFailureLogsIncrementalTime = value; }
        /// <summary>
        /// Number of requests made for full connection collection.
        /// </summary>
        public int ConnectionsFullRequests { get => connectionsFullRequests; set => connectionsFullRequests = value; }
        /// <summary>
        /// Number of requests made for incremental connection collection.
        /// </summary>
        public int ConnectionsIncrementalRequests { get => connectionsIncrementalRequests; set => connectionsIncrementalRequests = value; }
        /// <summary>
        /// Time spent on full connection collection.
        /// </summary>
        public float ConnectionsFullTime { get => connectionsFullTime; set => connectionsFullTime = value; }
        /// <summary>
        /// Time spent on incremental connection collection.
        /// </summary>
        public float ConnectionsIncrementalTime { get => connectionsIncrementalTime; set => connectionsIncrementalTime = value; }
    }
}
