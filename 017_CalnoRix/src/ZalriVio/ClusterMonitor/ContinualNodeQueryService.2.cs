/*
 * Answers a node query call with the latest cached results of a continual query. A lookup failure
 * becomes a WCF fault, and a query that is not found becomes an unsuccessful result.
 */
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;
using CalnoRix.ZalriVio.Schema;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace ZalriVio.ClusterMonitor
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false)]
    public partial class ContinualNodeQueryService : INodeQuery
    {
        public async Task<SerializableQueryResult<ZalriVioRecordData>> GetLatestData(string query_id, string requestId, int take, int wait)
        {
            _log.Debug($"function=GetLatestData method called. requestId={requestId} query_id={query_id}");

            try
            {
                // ConfigureAwait(false) lets the continuation run on any thread. take is passed
                // through unchanged.
                var result = await _container.TryGetLatestDataAsync(query_id, requestId, take).ConfigureAwait(false);

                if (result != null)
                {
                    _log.Debug($"function=GetLatestData method completed. requestId={requestId} query_id={query_id}");
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error($"function=GetLatestData method failed. requestId={requestId} query_id={query_id}", ex);
                // Only the message reaches the client in the FaultException; the full exception
                // stays in the log.
                throw new FaultException(ex.Message);
            }

            _log.Debug($"function=GetLatestData requestId={requestId} query_id={query_id} not found in cache");

            // A null result means the container has nothing for this query id and request id. That
            // is reported as Success false with "Query not found", not as a fault.
            return new SerializableQueryResult<ZalriVioRecordData>
            {
                Success = false,
                Error = "Query not found"
            };
        }
    }
}
