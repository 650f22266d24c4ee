using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    /// This is the actual query result with the data
    /// </summary>
    public interface IResultBuilder<TRecord>
    {
        /// <summary>
        /// Builds a result from the collected data, reporting total nodes and failed nodes so a
        /// client can see how complete it is.
        /// </summary>
        SerializableQueryResult<TRecord> BuildResult<TQuery>(ContinualQueryData<TQuery, TRecord> data, ICollection<string> totalNodesIDs,
            ICollection<string> failedNodesIDs);
    }
}
