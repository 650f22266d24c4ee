/*
 * Property bags that describe each connection's collection health and timings, with no behavior of
 * their own. ConnectionDetails holds identity, state, and retry and throttling-error counts.
 * ConnectionStatistics adds a last-success timestamp and, for each resource kind queried, a float
 * time and an int request count. StatsReport gathers instances into one list.
 */
using System;

namespace FolderTreeSync
{
    /// <summary>
    /// Abstract, so instances come only from subclasses such as ConnectionStatistics; counters
    /// start at zero and strings at null until set.
    /// </summary>
    internal abstract class ConnectionDetails
    {
        public string ConnectionId { get; set; }

        public string ConnectionName { get; set; }

        public string DataCollector { get; set; }

        public string State { get; set; }

        public int RetryCount { get; set; }

        public int RetryCountLastHour { get; set; }

        public int MachinesThrottlingErrors { get; set; }

        public int SessionsThrottlingErrors { get; set; }

        public int ApplicationsThrottlingErrors { get; set; }

        public int ApplicationInstancesThrottlingErrors { get; set; }
    }

    internal class ConnectionStatistics : ConnectionDetails
    {
        /// <summary>
        /// Non-nullable, so a connection never given a success time reads as DateTime.MinValue.
        /// </summary>
        public DateTime LastSuccessfulCollectionTime { get; set; }

        public float TotalTime { get; set; }

        public float ApplicationsTime { get; set; }

        public int ApplicationsRequests { get; set; }

        public float ApplicationInstancesTime { get; set; }

        public int ApplicationInstancesRequests { get; set; }

        public float CatalogsTime { get; set; }

        public int CatalogsRequests { get; set; }

        public float CloudConnectorsTime { get; set; }

        public int CloudConnectorsRequests { get; set; }

        public float DeliveryGroupsTime { get; set; }

        public int DeliveryGroupsRequests { get; set; }

        public float MachinesTime { get; set; }

        public int MachinesRequests { get; set; }

        public float ResourceLocationsTime { get; set; }

        public int ResourceLocationsRequests { get; set; }

        public float SessionsTime { get; set; }

        public int SessionsRequests { get; set; }

        public float ConnectionFailureLogsTime { get; set; }

        public int ConnectionFailureLogsRequests { get; set; }

        public float ConnectionsTime { get; set; }

        public int ConnectionsRequests { get; set; }
    }

    internal class StatsReport
    {
        /// <summary>
        /// Typed as the base class so it can carry ConnectionStatistics objects; with no
        /// initializer it stays null until assigned.
        /// </summary>
        public System.Collections.Generic.List<ConnectionDetails> ConnectionsStats { get; set; }
    }
}
