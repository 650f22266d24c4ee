/*
 * Wraps a remote continual-query data-node service proxy obtained from a SafeClientGetter and
 * forwards each interface call to it, logging the call's start, outcome and failure. The proxy is
 * fetched once in the constructor and kept in a mutable field that every method reads. Only
 * TryUpdateQueryResultAsync runs through the retry policy. When that call throws
 * ObjectDisposedException, the policy calls TryGetClient again with true and swaps the new proxy
 * into the field, so later calls on any method use it. Failures are logged and rethrown unchanged.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    using System;
    using System.Threading.Tasks;
    using static global::ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode;
    using global::Polly;
    using global::Polly.Retry;
    using log4net;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;

    public class ContinualQueryPartitionClient<TRecord> : IContinualQueryDataNodeService<TRecord>
    {
        private static readonly ILog _Logger = LogManager.GetLogger(nameof(ContinualQueryPartitionClient<TRecord>));
        /// <summary>
        /// Supplies the 0 to 999 millisecond jitter added to each retry delay.
        /// </summary>
        private readonly Random _Random = new Random();

        /// <summary>
        /// Not readonly because the retry callback replaces it with a newly fetched proxy.
        /// </summary>
        private IContinualQueryDataNodeService<TRecord> _ContinualQueryDataNodeClient;

        public ContinualQueryPartitionClient(SafeClientGetter getter)
        {
            this.ClientGetter = getter ?? throw new ArgumentNullException(nameof(getter));
            // The first proxy is requested with false; only the retry path passes true.
            this._ContinualQueryDataNodeClient = getter.TryGetClient<IContinualQueryDataNodeService<TRecord>>(false).Proxy;
        }

        private SafeClientGetter ClientGetter { get; }

        /// <summary>
        /// A new policy is built on every read of this property, so no retry count carries over
        /// between calls. Only ObjectDisposedException is retried. Attempts 1, 2 and 3 wait 2, 4
        /// and 8 seconds plus jitter, for example 4.3 seconds on attempt 2. After the third retry
        /// fails, the exception propagates to the caller.
        /// </summary>
        private AsyncRetryPolicy RetryPolicy =>
            Policy.Handle<ObjectDisposedException>().WaitAndRetryAsync(
                retryCount: 3,
                sleepDurationProvider: retryAttempt =>
                    TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)) +
                    TimeSpan.FromMilliseconds(this._Random.Next(0, 1000)),
                onRetry: (ex, retryInterval, retryAttempt, ctx) =>
                {
                    _Logger.Warn($"event_name={nameof(ContinualQueryPartitionClient<TRecord>)} retry_attempt={retryAttempt} retry_interval={retryInterval}", ex);
                    // Runs before the wait, so the next attempt reads the replaced proxy from the
                    // field.
                    this._ContinualQueryDataNodeClient = this.ClientGetter.TryGetClient<IContinualQueryDataNodeService<TRecord>>(true).Proxy;
                });

        public async Task StopQueryAsync(string queryId, string requestId)
        {
            try
            {
                // No retry here: any exception is logged and rethrown with throw, which keeps its
                // stack trace.
                await this._ContinualQueryDataNodeClient
                    .StopQueryAsync(queryId, requestId)
                    .ConfigureAwait(false);
            }
            catch (System.Exception)
            {
                _Logger.Error($"function={nameof(ContinualQueryPartitionClient<TRecord>)}.ClearPartition request_id={requestId} logical_query_id={queryId} failed to stop query.");
                throw;
            }
        }

        public async Task CloseRunningQueryAsync(string queryId, string requestId)
        {
            try
            {
                // Same pattern as StopQueryAsync: no retry, log and rethrow.
                await _ContinualQueryDataNodeClient.CloseRunningQueryAsync(queryId, requestId)
                    .ConfigureAwait(false);
            }
            catch (System.Exception)
            {
                _Logger.Error($"function={nameof(ContinualQueryPartitionClient<TRecord>)}.ClearPartition query_cache_id={queryId} failed to stop query.");
                throw;
            }
        }

        public async Task<bool> TryUpdateQueryResultAsync(string queryId, PartitionQueryResult queryResult)
        {
            // Count is read before the try block, so an exception thrown while reading it is not
            // logged by the catch below.
            _Logger.Debug($"function={nameof(ContinualQueryPartitionClient<TRecord>)}.TryUpdateQueryResult query_id={queryId} updating query result queryResult.Count={queryResult.Count}.");
            try
            {
                // The lambda reads the field on each attempt, which is how a retry picks up the
                // proxy swapped in by onRetry.
                var result = await this.RetryPolicy.ExecuteAsync(async () => await this._ContinualQueryDataNodeClient.TryUpdateQueryResultAsync(queryId, queryResult)
                    .ConfigureAwait(false)
                ).ConfigureAwait(false);

                _Logger.Debug($"function={nameof(ContinualQueryPartitionClient<TRecord>)}.TryUpdateQueryResult query_id={queryId} updated query result. success={result}");
                return result;
            }
            catch (Exception ex)
            {
                // Reached right away for exceptions other than ObjectDisposedException, or after
                // all three retries have failed.
                _Logger.Error($"function={nameof(ContinualQueryPartitionClient<TRecord>)}.TryUpdateQueryResult query_id={queryId} failed to update query result. success={false}", ex);
                throw;
            }
        }

        public async Task<bool> TryUpdateNewOwnerAsync(string logicalQueryID, string newDriverId)
        {
            _Logger.Debug($"function=TryUpdateNewOwner query_id={logicalQueryID} updating new owner. newDriverId={newDriverId}");
            try
            {
                // Called on whatever proxy the field holds at this moment, which may be one
                // replaced by an earlier retry.
                var result = await this._ContinualQueryDataNodeClient.TryUpdateNewOwnerAsync(logicalQueryID, newDriverId)
                    .ConfigureAwait(false);
                _Logger.Debug($"function=TryUpdateNewOwner query_id={logicalQueryID} updated new owner. success={result}");
                return result;
            }
            catch (Exception ex)
            {
                _Logger.Error($"function=TryUpdateNewOwner query_id={logicalQueryID} failed to update new owner. success={false}", ex);
                throw;
            }
        }

        public async Task<SerializableQueryResult<TRecord>> GetLatestDataAsync(string queryId, string requestId, int firstResultDelay)
        {
            _Logger.Debug($"function={nameof(ContinualQueryPartitionClient<TRecord>)}.GetLatestData requestId={requestId} query_id={queryId} firstResultDelay={firstResultDelay} getting latest data.");
            try
            {
                // firstResultDelay is only used in the log messages; the remote call always
                // receives 0.
                var result = await this._ContinualQueryDataNodeClient
                    .GetLatestDataAsync(queryId, requestId, 0)
                    .ConfigureAwait(false);
                _Logger.Debug($"function={nameof(ContinualQueryPartitionClient<TRecord>)}.GetLatestData requestId={requestId} query_id={queryId} got latest data.");
                return result;
            }
            catch (Exception ex)
            {
                _Logger.Error($"function={nameof(ContinualQueryPartitionClient<TRecord>)}.GetLatestData requestId={requestId} query_id={queryId} failed to get latest data.", ex);
                throw;
            }
        }
    }
}
