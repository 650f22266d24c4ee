/*
 * Immutable holders pair successful and failed connection counts, which ConnectionStatistics
 * groups into a five-minute and a fifteen-minute window.
 */
namespace CommonLibrary
{
    public class ConnectionStatisticsItem
    {
        /// <summary>
        /// One shared instance serves as the empty count; sharing works because both counts are
        /// read-only after construction.
        /// </summary>
        public static ConnectionStatisticsItem Zero { get; } = new ConnectionStatisticsItem(0, 0);

        public ConnectionStatisticsItem(int successfulConnections, int failedConnections)
        {
            SuccessfulConnections = successfulConnections;
            FailedConnections = failedConnections;
        }

        public int SuccessfulConnections { get; }
        public int FailedConnections { get; }
        /// <summary>
        /// Computed on each read, e.g. 3 successes and 1 failure give 4.
        /// </summary>
        public int TotalConnections => SuccessfulConnections + FailedConnections;        
    }

    public class ConnectionStatistics
    {
        /// <summary>
        /// Both windows reference the same shared empty item.
        /// </summary>
        public static ConnectionStatistics Zero { get; } = new ConnectionStatistics(ConnectionStatisticsItem.Zero, ConnectionStatisticsItem.Zero);

        public ConnectionStatistics(ConnectionStatisticsItem statistics5Min, ConnectionStatisticsItem statistics15Min)
        {
            Statistics5Min = statistics5Min;
            Statistics15Min = statistics15Min;
        }

        public ConnectionStatisticsItem Statistics5Min { get; }
        public ConnectionStatisticsItem Statistics15Min { get; }
    }
}
