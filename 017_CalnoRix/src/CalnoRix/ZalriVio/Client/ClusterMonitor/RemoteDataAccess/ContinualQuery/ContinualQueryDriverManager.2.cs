/*
 * Fetches the latest result of a continual query from one named driver through the remote
 * partition client that `m_QuerySyncClient` returns for that driver. Any exception is logged as a
 * warning and turned into an unsuccessful result, so callers never see this method throw.
 */
using System;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Driver;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Contracts.SerializableParameters;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Contracts.SerializableResults;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public partial class ContinualQueryDriverManager
    {
        public async Task<SerializableQueryResult<ZalriVioRecordData>> TryGetLatestDataAsync(string requestId, string queryId, string driverId, uint firstResultDelay)
        {
            _logger.Debug($"function=TryGetLatestDataAsync logical_query_id={queryId} driver_id={driverId} requestId={requestId} state=started");
            try
            {
                // The partition client is picked by `driverId`, and the query is addressed by
                // `queryId` and `requestId`. `ConfigureAwait(false)` keeps the continuation off
                // any captured synchronization context.
                var result = await m_QuerySyncClient.GetContinualQueryPartitionClient(driverId).GetLatestDataAsync(queryId, requestId).ConfigureAwait(false);

                _logger.Debug($"function=TryGetLatestDataAsync logical_query_id={queryId} driver_id={driverId} requestId={requestId} state=completed");
                return result;
            }
            catch (Exception e)
            {
                _logger.Warn($"function=TryGetLatestDataAsync logical_query_id={queryId} driver_id={driverId} requestId={requestId} failed to get latest data", e);
            }
            // Reached only after an exception was caught. The error text is the same "not found"
            // message whatever the cause, and no `ErrorCode` is set.
            return new SerializableQueryResult<ZalriVioRecordData>()
            {
                Success = false,
                Error = $"Query {queryId} not found in driver {driverId} (requestId={requestId})"
            };
        }
    }
}
