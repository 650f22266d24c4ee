/*
 * Holds counters and rate meters for incident trigger and action processing as plain mutable
 * members with no locking of its own, so any synchronization is up to the code that updates them.
 */
using log4net;
using log4net.Repository.Hierarchy;
using CalnoRix.ZalriVio.Client.Incidents.Triggers;
using CalnoRix.ZalriVio.Client.Monitors;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers
{
    public class IncidentTriggersStats
    {
        private int _totalIncidents;
        private int _totalScheduledIncidents;
        private int _actionsQueueSize;
        private int _executedActionsCount;
        private int _monitorTimeoutCount;

        public int TotalIncidents { get => _totalIncidents; set => _totalIncidents = value; }
        public int TotalScheduledIncidents { get => _totalScheduledIncidents; set => _totalScheduledIncidents = value; }
        public int ActionsQueueSize { get => _actionsQueueSize; set => _actionsQueueSize = value; }
        public int ExecutedActionsCount { get => _executedActionsCount; set => _executedActionsCount = value; }
        /// <summary>
        /// These counters are public fields rather than properties, so they can be passed by ref,
        /// for example to Interlocked methods.
        /// </summary>
        public int ExecutedActionsFailedCount;
        public int DroppedExecutingActionsCount;
        public int MonitorTimeoutCount { get => _monitorTimeoutCount; set => _monitorTimeoutCount = value; }
        public int DroppedOperationsActionsCount;

        /// <summary>
        /// Each stats instance gets its own rate counters.
        /// </summary>
        public RateCounter ExecutionRate = new RateCounter();
        public RateCounter QueueRate = new RateCounter();
    }
}
