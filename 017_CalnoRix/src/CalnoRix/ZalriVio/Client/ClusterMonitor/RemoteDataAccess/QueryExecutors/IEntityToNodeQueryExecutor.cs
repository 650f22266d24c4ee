/*
 * Returns a string-to-string map for the given identifiers; isMachineQuery selects machine
 * lookups.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryExecutors
{
    public interface IEntityToNodeQueryExecutor
    {
        IDictionary<string, string> QueryEntityToNodeAllocation(IReadOnlyCollection<string> identifiers, bool isMachineQuery);
    }
}
