/*
 * Stops a locally registered continual query runner and removes it from the `m_ID2Runner` map
 * shared with the other parts of this class, reporting whether a runner was found.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Driver;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public partial class ContinualQueryDriverManager
    {
        public async Task<bool> TryStopAsync(string logicalQueryId, string id, bool isExpired)
        {
            // `TryRemove` makes only one concurrent caller get a given runner, so `Stop` runs at
            // most once per registration. If `Stop` throws, the runner is already out of the map.
            if (m_ID2Runner.TryRemove(logicalQueryId, out var runner))
            {
                await runner.Stop(id, logicalQueryId, isExpired).ConfigureAwait(false);
                m_queryLogger.Debug($"function=ContinualQueryDriverManager.TryStopAsync id={runner.ID} request_id={id} logical_query_id={logicalQueryId} isExpired={isExpired} removed from the repository");
                return true;
            }
            // On this path `TryRemove` failed, so `runner` is null and the logged id is empty.
            m_queryLogger.Warn($"function=ContinualQueryDriverManager.TryStopAsync id={runner?.ID} request_id={id} logical_query_id={logicalQueryId} isExpired={isExpired} not found in the repository");
            return false;
        }
    }
}
