/*
 * Bundles two connection counts, one labelled 5-minute and one 15-minute, in an object whose
 * references cannot change after construction, and offers a single shared instance where both
 * counts are zero.
 */
namespace ObviNex.API.Model
{
    public class ConnectionStatistics
    {
        private readonly ConnectionStatisticsItem _statistics5Min;
        private readonly ConnectionStatisticsItem _statistics15Min;

        /// <summary>
        /// Both items are stored as given, with no null check, so a null argument comes back
        /// unchanged from the matching property.
        /// </summary>
        public ConnectionStatistics(ConnectionStatisticsItem statistics5Min, ConnectionStatisticsItem statistics15Min)
        {
            _statistics5Min = statistics5Min;
            _statistics15Min = statistics15Min;
        }

        /// <summary>
        /// One instance is shared by all callers.
        /// </summary>
        private static readonly ConnectionStatistics _zero = new ConnectionStatistics(ConnectionStatisticsItem.Zero, ConnectionStatisticsItem.Zero);
        public static ConnectionStatistics Zero => _zero;

        public ConnectionStatisticsItem Statistics5Min => _statistics5Min;

        public ConnectionStatisticsItem Statistics15Min => _statistics15Min;
    }
}
