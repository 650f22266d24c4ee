/*
 * A WCF service endpoint that passes remote continual-query calls to two injected managers. The
 * driver manager handles stopping queries, polling for latest data, partition result updates and
 * owner changes. The runners manager closes running queries. The service runs as one shared
 * instance that takes concurrent calls without a synchronization context, so every call reaches
 * the same two managers in parallel. Three methods log the call and its outcome and rethrow
 * failures as FaultException carrying only the message. TryUpdateNewOwnerAsync rethrows the
 * original exception, and CloseRunningQueryAsync does not catch at all.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;
using CalnoRix.ZalriVio.Schema;

namespace ZalriVio.ClusterMonitor
{
    [ServiceBehavior(
        IncludeExceptionDetailInFaults = true,
        ConcurrencyMode = ConcurrencyMode.Multiple,
        InstanceContextMode = InstanceContextMode.Single,
        UseSynchronizationContext = false
    )]
    public partial class ContinualNodeQueryService : IContinualQueryDataNodeService<ZalriVioRecordData>
    {
        /// <summary>
        /// Because the service is a single instance with ConcurrencyMode.Multiple, these managers
        /// are used by simultaneous requests.
        /// </summary>
        private readonly ContinualQueryRunnersManager r_ContinualQueryRunnersManager;
        private readonly IContinualQueryDriverManager<QueryParams, ZalriVioRecordData> r_ContinualQueryDriverManager;
        private static readonly ILog r_Logger = LogManager.GetLogger("ContinualNodeQueryService");

        public ContinualNodeQueryService(IContinualQueryDriverManager<QueryParams, ZalriVioRecordData> continualQueryDriverManager,
            ContinualQueryRunnersManager continualQueryRunnersManager)
        {
            r_ContinualQueryDriverManager = continualQueryDriverManager;
            r_ContinualQueryRunnersManager = continualQueryRunnersManager;

            r_Logger.Info("ContinualNodeQueryService initialized.");
        }

        /// <summary>
        /// A false result from TryStopAsync is neither logged nor reported, so the caller sees the
        /// same normal completion as on success.
        /// </summary>
        public async Task StopQueryAsync(string queryId, string requestId)
        {
            try
            {
                r_Logger.Debug($"function=StopQuery method called. request_id={requestId} query_id={queryId}");
                var success = await r_ContinualQueryDriverManager.TryStopAsync(queryId, requestId).ConfigureAwait(false);

                if (success)
                {
                    r_Logger.Debug( $"function=StopQuery method completed. request_id={requestId} query_id={queryId}");
                }
            }
            catch (Exception ex)
            {
                r_Logger.Error($"function=StopQuery method failed. request_id={requestId} query_id={queryId}", ex);
                // Only the message reaches the remote caller; the stack trace and inner exceptions
                // stay in the log.
                throw new FaultException(ex?.Message);
            }
        }

        public async Task CloseRunningQueryAsync(string queryId, string requestId)
        {
            // Unlike the other operations, failures here are not logged or wrapped and go out
            // through WCF's own fault handling.
            await r_ContinualQueryRunnersManager.StopContinualQueryAsync(queryId, requestId).ConfigureAwait(false);
        }

        /// <summary>
        /// firstResultDelay is passed unchanged to the driver manager and defaults to 0 when the
        /// caller omits it.
        /// </summary>
        public async Task<SerializableQueryResult<ZalriVioRecordData>> GetLatestDataAsync(string queryId, string requestId, int firstResultDelay = 0)
        {
            try
            {
                r_Logger.Debug($"function=GetLatestData method called. requestId={requestId} query_id={queryId}");

                var serializableQueryResult =
                    await r_ContinualQueryDriverManager.TryGetLatestDataAsync(queryId, requestId, firstResultDelay)
                        .ConfigureAwait(false);

                // A null result means the driver manager holds no data for this query. Control
                // then falls through to the fallback below rather than returning null.
                if (serializableQueryResult != null)
                {
                    r_Logger.Debug($"function=GetLatestData method completed. requestId={requestId} query_id={queryId}");
                    return serializableQueryResult;
                }
            }
            catch (Exception ex)
            {
                r_Logger.Error($"function=GetLatestData method failed. requestId={requestId} query_id={queryId}", ex);
                throw new FaultException(ex?.Message);
            }

            r_Logger.Debug($"function=GetLatestData requestId={requestId} query_id={queryId} not found in cache");
            // A missing query is reported as a normal reply with Success false, not as a fault.
            return new SerializableQueryResult<ZalriVioRecordData> { Success = false, Error = "Query not found" };
        }

        public async Task<bool> TryUpdateQueryResultAsync(string queryId, PartitionQueryResult partitionQueryResult)
        {
            // This line reads partitionQueryResult before the try block, so a null argument throws
            // here and is not turned into a FaultException.
            r_Logger.Debug($"function=TryUpdateQueryResult method called. query_id={queryId} " +
                           $"{string.Format("PartitionId={0} TotalItems={1}", partitionQueryResult.PartitionId, partitionQueryResult.TotalItems) }");

            // Set to false first so the finally log shows success=false when the update throws.
            bool result = false;

            try
            {
                result = await r_ContinualQueryDriverManager.TryUpdateResultAsync(queryId, partitionQueryResult).ConfigureAwait(false);

                return result;
            }
            catch (Exception ex)
            {
                r_Logger.Error($"function=TryUpdateQueryResult method failed. query_id={queryId} " +
                               $"{string.Format("PartitionId={0} TotalItems={1}", partitionQueryResult.PartitionId,partitionQueryResult.TotalItems)}", ex);

                throw new FaultException(ex?.Message);
            }
            finally
            {
                // The finally block runs after both the return and the rethrow, so this
                // "completed" line is logged even for failed calls.
                r_Logger.Debug($"function=TryUpdateQueryResult method completed. " +
                               $"query_id={queryId} success={result}");
            }
        }

        public async Task<bool> TryUpdateNewOwnerAsync(string logicalQueryID, string newDriverId)
        {
            r_Logger.Debug($"function=TryUpdateNewOwnerAsync method called. " +
                           $"logical_query_id={logicalQueryID} new_driver_id={newDriverId}");

            try
            {
                var success = await r_ContinualQueryDriverManager.TryUpdateNewOwnerAsync(logicalQueryID, newDriverId).ConfigureAwait(false);

                return success;
            }
            catch (Exception ex)
            {
                r_Logger.Error($"function=TryUpdateNewOwnerAsync method failed. " +
                               $"logical_query_id={logicalQueryID} new_driver_id={newDriverId}", ex);

                // Plain throw keeps the original exception and stack, unlike the FaultException
                // wrapping used by the other methods.
                throw;
            }
        }
    }
}
