/*
 * Answers a latest-data request from the runner registered locally in `m_ID2Runner` under
 * `queryId`. The runner call runs on the thread pool with a token linked to the class-wide global
 * cancellation source and a per-call timeout of `m_DefaultTimeoutSeconds`. Only a cancellation
 * caused by that timeout becomes a `Timeout` result. Other exceptions, including cancellation from
 * the global source alone, propagate to the caller, unlike the driver-based overload.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Contracts.SerializableParameters;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Contracts.SerializableResults;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public partial class ContinualQueryDriverManager
    {
        public async Task<SerializableQueryResult<ZalriVioRecordData>> TryGetLatestDataAsync(string requestId, string queryId, uint firstResultDelay)
        {
            _logger.Debug($"function=TryGetLatestDataAsync logical_query_id={queryId} request_id={requestId} firstResultDelay={firstResultDelay} timeoutSeconds={m_DefaultTimeoutSeconds} state=started");

            // An unknown `queryId` skips straight to the not-found result below.
            if (m_ID2Runner.TryGetValue(queryId, out var runner))
            {
                // Use configurable timeout for GetLatestDataAsync
                using var timeoutCts = new CancellationTokenSource(TimeSpan.FromSeconds(m_DefaultTimeoutSeconds));
                // The linked token is cancelled when either the global source or the timeout
                // fires. With `m_DefaultTimeoutSeconds` = 30, the timeout source cancels 30
                // seconds after this point. Both sources are disposed when the method returns.
                using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(m_GlobalCancellationTokenSource.Token, timeoutCts.Token);

                try
                {
                    // The linked token is given to `Task.Run`, and the awaited result is whatever
                    // the runner's `GetLatestDataAsync` produces for this request and delay.
                    var result = await Task.Run(() => runner.GetLatestDataAsync(requestId, firstResultDelay), linkedCts.Token).ConfigureAwait(false);
                    _logger.Debug($"function=TryGetLatestDataAsync logical_query_id={queryId} request_id={requestId} firstResultDelay={firstResultDelay} timeoutSeconds={m_DefaultTimeoutSeconds} state=completed");
                    return result;
                }
                catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested)
                {
                    // Timeout occurred
                    _logger.Warn($"function=TryGetLatestDataAsync logical_query_id={queryId} request_id={requestId} firstResultDelay={firstResultDelay} timeoutSeconds={m_DefaultTimeoutSeconds} state=timeout");
                    // `ErrorCode` is set only here, so callers can tell a timeout apart from the
                    // not-found result, which carries none.
                    return new SerializableQueryResult<ZalriVioRecordData>
                    {
                        Success = false,
                        Error = $"Query {queryId} timed out after {m_DefaultTimeoutSeconds} seconds (requestId={requestId})",
                        ErrorCode = ContinualQueryErrorCodes.Timeout
                    };
                }
            }

            _logger.Debug($"function=TryGetLatestDataAsync logical_query_id={queryId} request_id={requestId} firstResultDelay={firstResultDelay} timeoutSeconds={m_DefaultTimeoutSeconds} state=NotFound");
            return new SerializableQueryResult<ZalriVioRecordData>()
            {
                Success = false,
                Error = $"Query {queryId} not found (requestId={requestId})"
            };
        }
    }
}
