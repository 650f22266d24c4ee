/*
 * Keeps a registry of continual queries keyed by logical query id, where each id maps to one query
 * created on first request. Partition results and partition-initialization notices are routed to
 * the registered query, and stopping removes it from the registry. Reads and stops for queries
 * held by another driver go through a partition client that the partition factory supplies for
 * that driver id. The constructor subscribes to the factory's PartitionsCollected event, and each
 * created query gets a self-expiry callback that runs TryStopAsync. These two links tie the
 * factory and the queries back to this shared dictionary.
 */
using ClusterGateway;
using ClusterGateway.Model;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataModels.Gateway;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Extensions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Caches;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public partial class ContinualQueryDriverManager : IContinualQueryDriverManager<QueryParams, ZalriVioRecordData>
    {
        private readonly ILogger _logger;

        private readonly IContinualPartitionFactory<QueryParams, ZalriVioRecordData> _continualPartitionFactory;
        private readonly IContinualQueryFactory<QueryParams, ZalriVioRecordData> _continualQueryFactory;
        /// <summary>
        /// Entries are added only in TryCreateQuery and removed only in TryStopAsync, so membership
        /// here is what every lookup in this class treats as "this driver holds the query".
        /// </summary>
        private readonly ConcurrentDictionary<string, IContinualQuery<ZalriVioRecordData>> _continualQueriesRepository =
            new ConcurrentDictionary<string, IContinualQuery<ZalriVioRecordData>>();
        public ContinualQueryDriverManager(
            IContinualPartitionFactory<QueryParams, ZalriVioRecordData> continualPartitionFactory,
            IContinualQueryFactory<QueryParams, ZalriVioRecordData> continualQueryFactory,
            ILogger logger = null)
        {
            // When no logger is injected, a QueryLogger wrapping a log4net logger named after this
            // class is used instead.
            _logger = logger ?? new QueryLogger(LogManager.GetLogger("ContinualQueryDriverManager"), false);
            _continualPartitionFactory = continualPartitionFactory;
            _continualQueryFactory = continualQueryFactory;

            // From here on, partition collections reported by the factory for any logical id are
            // routed through this instance's repository.
            _continualPartitionFactory.PartitionsCollected += _continualPartitionFactory_PartitionsCollected;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<IContinualQuery<ZalriVioRecordData>> ContinualQueries => _continualQueriesRepository.Values.ToList();

        /// <inheritdoc />
        public int Count => _continualQueriesRepository.Count;

        /// <inheritdoc />
        public double LiveQueriesDuration => _continualQueriesRepository.Values.Sum(continualQuery => continualQuery.Duration.TotalMilliseconds);

        /// <inheritdoc/>
        public IContinualQuery<ZalriVioRecordData> TryCreateQuery(
            string logicalQueryId,
            QueryParams q,
            Func<Task<QueryResult<ZalriVioRecordData>>> query,
            Func<string, Task> querySingleNode)
        {
            // Set only inside the GetOrAdd value delegate, which runs only when the id was absent,
            // so it separates a new query from an existing one for logging.
            var created = false;
            var continualQuery = _continualQueriesRepository.GetOrAdd(logicalQueryId,
                _ =>
                {
                    // The callback lets an expiring query remove itself: it calls TryStopAsync
                    // with "DriverSelfExpired" as the request id and isExpired true, taking the
                    // same removal path as an explicit stop.
                    var cq = _continualQueryFactory.CreateContinualQuery(q, query, querySingleNode, logicalQueryId, async () => await TryStopAsync(logicalQueryId, "DriverSelfExpired", true));

                    _logger.Info($"function=TryCreateQuery id={cq.ID} logical_query_id={logicalQueryId} created and added to the repository");
                    created = true;

                    return cq;
                });

            // For an existing id, the passed q, query and querySingleNode are ignored and the
            // registered query is returned unchanged.
            if (!created)
                _logger.Debug($"function=TryCreateQuery requestId={q.requestId} id={continualQuery.ID} logical_query_id={logicalQueryId} already exists in the repository");

            return continualQuery;
        }

        /// <summary>
        /// Converts each collected partition provider to its PartitionId and hands the ids to the
        /// matching query; for an unregistered id the notice is only logged as a warning and
        /// dropped.
        /// </summary>
        private void _continualPartitionFactory_PartitionsCollected(string logicalQueryId, ICollection<IPartitionQueryProvider<QueryParams, ZalriVioRecordData>> partitions)
        {
            if (_continualQueriesRepository.TryGetValue(logicalQueryId, out var query))
            {
                _logger.Debug($"function={nameof(ContinualQueryDriverManager)}.{nameof(_continualPartitionFactory_PartitionsCollected)} logical_query_id={logicalQueryId} partitions.Count={partitions.Count} found in the repository");
                // For example, three collected providers produce an array of three partition ids,
                // in the collection's enumeration order.
                query.UpdateInitializedPartitions(partitions.Select(p => p.PartitionId).ToArray());
            }
            else
                _logger.Warn($"function={nameof(ContinualQueryDriverManager)}.{nameof(_continualPartitionFactory_PartitionsCollected)} logical_query_id={logicalQueryId} not found in the repository");
        }

        /// <inheritdoc />
        public Task<bool> TryUpdateResultAsync(string logicalQueryId, PartitionQueryResult queryResult)
        {
            // Completes synchronously; false means no query is registered under the id and the
            // result was not applied.
            if (_continualQueriesRepository.TryGetValue(logicalQueryId, out var query))
            {
                query.UpdateResult(queryResult.PartitionId, queryResult);
                return Task.FromResult(true);
            }
            else
                return Task.FromResult(false);
        }

        /// <inheritdoc />
        public async Task<SerializableQueryResult<ZalriVioRecordData>> TryGetLatestDataAsync(string logicalQueryId, string requestId, int firstResultDelay = 0, int timeoutSeconds = 30, CancellationToken cancellationToken = default)
        {
            _logger.Debug($"function=TryGetLatestDataAsync logical_query_id={logicalQueryId} request_id={requestId} firstResultDelay={firstResultDelay} timeoutSeconds={timeoutSeconds} state=started");
            if (_continualQueriesRepository.TryGetValue(logicalQueryId, out var query))
            {
                // With the default of 30, the timer starts here and fires 30 seconds later whether
                // or not GetResult has begun.
                var timeout = TimeSpan.FromSeconds(timeoutSeconds);
                // The linked source is cancelled by either the caller's token or the timeout, so
                // one token covers both stop reasons.
                using (var timeoutCts = new CancellationTokenSource(timeout))
                using (var timeoutCts1 = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token))
                {
                    try
                    {
                        // GetResult runs on the thread pool with the linked token given to
                        // Task.Run; an OperationCanceledException from this await is sorted below
                        // by which source fired.
                        var result = await Task.Run(() => query.GetResult(requestId, firstResultDelay), timeoutCts1.Token).ConfigureAwait(false);
                        _logger.Debug($"function=TryGetLatestDataAsync logical_query_id={logicalQueryId} request_id={requestId} firstResultDelay={firstResultDelay} timeoutSeconds={timeoutSeconds} state=completed");
                        return result;
                    }
                    catch(OperationCanceledException)
                    {
                        // Checking the timeout source tells a timeout apart from caller
                        // cancellation; if both have fired, the timeout result is returned.
                        if(timeoutCts.IsCancellationRequested)
                        {
                            _logger.Warn($"function=TryGetLatestDataAsync logical_query_id={logicalQueryId} request_id={requestId} firstResultDelay={firstResultDelay} timeoutSeconds={timeoutSeconds} state=timeout");
                            return new SerializableQueryResult<ZalriVioRecordData>
                            {
                                Success = false,
                                Error = $"Query {logicalQueryId} timed out after {timeoutSeconds} seconds (requestId={requestId})",
                                ErrorCode = ContinualQueryErrorCodes.Timeout
                            };
                        }
                        // Caller-driven cancellation is not turned into a result but propagates to
                        // the caller.
                        throw;
                    }
                }
            }
            // Unlike the timeout result, this not-found result sets no ErrorCode, so callers can
            // tell the two apart only by that code or the message.
            _logger.Debug($"function=TryGetLatestDataAsync logical_query_id={logicalQueryId} request_id={requestId} firstResultDelay={firstResultDelay} timeoutSeconds={timeoutSeconds} state=NotFound");
            return new SerializableQueryResult<ZalriVioRecordData> { Success = false, Error = "Query " + logicalQueryId + " not found (requestId=" + requestId + ")" };
        }

        /// <inheritdoc />
        public async Task<SerializableQueryResult<ZalriVioRecordData>> TryGetLatestDataAsync(string logicalQueryId, string driverId, string requestId, CancellationToken cancellationToken = default)
        {
            // This overload does not read the local repository; it asks the named driver for the
            // query's data through a partition client.
            _logger.Debug($"function=TryGetLatestDataAsync logical_query_id={logicalQueryId} driver_id={driverId} requestId={requestId} state=started");
            
            try
            {
                var result = await _continualPartitionFactory.GetContinualQueryPartitionClient(driverId)
                    .GetLatestDataAsync(logicalQueryId, requestId: requestId)
                    .ConfigureAwait(false);
                
                _logger.Debug($"function=TryGetLatestDataAsync logical_query_id={logicalQueryId} driver_id={driverId} requestId={requestId} state=completed");
                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including the driver being unreachable, is logged as a warning and
                // swallowed, so execution falls through to the not-found result below.
                _logger.Warn($"function=TryGetLatestDataAsync logical_query_id={logicalQueryId} driver_id={driverId} requestId={requestId} failed to get latest data", ex);
            }

            // This result is returned only after an exception, since a successful call returns
            // earlier.
            return new SerializableQueryResult<ZalriVioRecordData> { Success = false, Error = "Query " + logicalQueryId + " not found in driver " + driverId + " (requestId=" + requestId + ")" };
        }

        /// <inheritdoc />
        public async Task CloseQueryAsync(string logicalQueryId, string driverId, string requestId, CancellationToken cancellationToken = default)
        {
            // Asks the named driver to stop the query; unlike the remote read above, failures are
            // logged and then rethrown.
            _logger.Debug($"function=ContinualQueryDriverManager.CloseQueryAsync request_id={requestId} logical_query_id={logicalQueryId} driver_id={driverId} started");
            
            try
            {
                await _continualPartitionFactory.GetContinualQueryPartitionClient(driverId)
                    .StopQueryAsync(logicalQueryId, requestId)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.Error($"function=ContinualQueryDriverManager.CloseQueryAsync request_id={requestId} logical_query_id={logicalQueryId} driver_id={driverId} failed to close query", ex);
                throw;
            }
        }

        /// <inheritdoc/>
        public async Task<bool> TryStopAsync(string logicalQueryId, string requestId, bool isExpired = false, CancellationToken cancellationToken = default)
        {
            // Removing before stopping means concurrent lookups stop finding the query while it
            // shuts down. When expiry and an explicit stop race, only the caller whose TryRemove
            // succeeds runs Stop; the other gets false.
            if (_continualQueriesRepository.TryRemove(logicalQueryId, out var query))
            {
                await query.Stop(requestId, cancellationToken, isExpired).ConfigureAwait(false);

                // The query has already left the repository before Stop is awaited, so if Stop
                // throws, it stays removed and this log line is skipped.
                _logger.Debug($"function=ContinualQueryDriverManager.TryStopAsync id={query?.ID} request_id={requestId} logical_query_id={logicalQueryId} isExpired={isExpired} removed from the repository");

                return true;
            }
            else
            {
                // After a failed TryRemove the out variable is null, so the id field in this
                // warning is logged empty.
                _logger.Warn($"function=ContinualQueryDriverManager.TryStopAsync id={query?.ID} request_id={requestId} logical_query_id={logicalQueryId} isExpired={isExpired} not found in the repository");
                return false;
            }
        }

        /// <summary>
        /// Delegates the ownership change to the registered query and passes its result through; an
        /// unknown id yields false without reaching any query.
        /// </summary>
        public Task<bool> TryUpdateNewOwnerAsync(string logicalQueryID, string newDriverId)
        {
            if (_continualQueriesRepository.TryGetValue(logicalQueryID, out var query))
                return query.UpdateNewOwnerAsync(newDriverId);
            else
            {
                _logger.Warn($"function=ContinualQueryDriverManager.TryUpdateNewOwnerAsync logical_query_id={logicalQueryID} not found in the repository");
                return Task.FromResult(false);
            }
        }
    }
}
