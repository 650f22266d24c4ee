using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    ///    The base query info
    /// </summary>
    public interface IContinualQueryInfo
    {
        /// <summary>
        ///     Query id
        /// </summary>
        string ID { get; }

        /// <summary>
        ///     Gets the search driver id
        /// </summary>
        string DriverID { get; }

        /// <summary>
        ///     The logical query id
        /// </summary>
        string LogicalQueryID { get; }

        /// <summary>
        /// The partition id, if relevant
        /// </summary>
        string PartitionID { get; }

        /// <summary>
        /// The query time to live
        /// </summary>
        TimeSpan QueryTtl { get; }

        /// <summary>
        ///     The query start time
        /// </summary>
        DateTime? StartTime { get; }

        /// <summary>
        /// Expected end time. Will change if query is extended.
        /// </summary>
        DateTime? ExpectedEndTime { get; }

        /// <summary>
        /// Running time of the query. 
        /// </summary>
        TimeSpan Duration { get; }

        /// <summary>
        /// Gets the query owner driver If it was extended it would be
        /// </summary>
        string OwnerDriverID { get; }
    }
}
