/*
 * Holds a fixed pair of successful and failed connection counts and derives their total each time
 * it is read.
 */
namespace ObviNex.API.Model
{
    public class ConnectionStatisticsItem
    {
        private readonly int _successfulConnections;
        private readonly int _failedConnections;

        /// <summary>
        /// Neither count is checked, so negative values are kept as given.
        /// </summary>
        public ConnectionStatisticsItem(int successfulConnections, int failedConnections)
        {
            _successfulConnections = successfulConnections;
            _failedConnections = failedConnections;
        }

        private static readonly ConnectionStatisticsItem _zero = new ConnectionStatisticsItem(0, 0);
        public static ConnectionStatisticsItem Zero => _zero;

        public int SuccessfulConnections => _successfulConnections;

        public int FailedConnections => _failedConnections;

        /// <summary>
        /// The sum is not stored. Without overflow checking, int.MaxValue successes plus 1 failure
        /// wraps to int.MinValue.
        /// </summary>
        public int TotalConnections => SuccessfulConnections + FailedConnections;
    }
}
