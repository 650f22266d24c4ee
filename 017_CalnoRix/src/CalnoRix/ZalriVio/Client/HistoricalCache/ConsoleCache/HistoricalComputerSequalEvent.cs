using System;

namespace CalnoRix.ZalriVio.Client.HistoricalCache.ConsoleCache
{
    /// <summary>
    /// One line of the computers sequence file: when a computer was added or removed.
    /// </summary>
    public class HistoricalComputerSequalEvent
    {
        public HistoricalComputerSequalEvent(DateTime historicalEventTime, ConsoleRecordsEventQueueItemType historicalEventType, String computerId)
        {
            this.HistoricalEventTime = historicalEventTime;
            this.HistoricalEventType = historicalEventType;
            this.ComputerId = computerId;
        }

        public DateTime HistoricalEventTime { get; private set; }

        public ConsoleRecordsEventQueueItemType HistoricalEventType { get; private set; }

        public String ComputerId { get; private set; }
    }
}
