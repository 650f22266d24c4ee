using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public class ContinualQueryRunnersManager : IContinualQueryRunnersManager
    {
        /// <summary>
        /// Keyed by query id, so each query id has at most one runner at a time; removal happens
        /// only through StopContinualQueryAsync.
        /// </summary>
        private readonly ConcurrentDictionary<string, IContinualQueryRunner> _runners = new ConcurrentDictionary<string, IContinualQueryRunner>();
        private readonly ILogger _logger;
        private readonly Func<string> _getLocalNodeId;
        private readonly object _globalLock = new object();
        private readonly IContinualPartitionFactory<QueryParams, ZalriVioRecordData> _partitionFactory;
        private readonly ClusterGateway.ResultCache.IDriverIDResolver<string> _driverIDResolver;

        public ContinualQueryRunnersManager(
            IContinualPartitionFactory<QueryParams, ZalriVioRecordData> partitionFactory,
            Func<string> getLocalNodeId,
            ClusterGateway.ResultCache.IDriverIDResolver<string> driverIDResolver,
            ILogger queryLogger = null)
        {
            _logger = queryLogger ?? new QueryLogger(LogManager.GetLogger("ContinualQueryRunnersManager"), true);
            _partitionFactory = partitionFactory;
            _getLocalNodeId = getLocalNodeId;
            _driverIDResolver = driverIDResolver;
        }

        /// <summary>
        /// Sum of all live runners' durations in milliseconds; 0 when there are none.
        /// </summary>
        public double LiveRunnersDuration => _runners.Values.Sum(c => c.Duration.TotalMilliseconds);

        /// <summary>
        /// Checks if there is a runner for the given query ID. If exists, switches the driver ID if needed, otherwise creates a new one.
        /// </summary>
        /// <returns>The Driver ID the query was actually run at.</returns>
        public string CreateQueryRunner(QueryParams queryParams, Func<PartitionQueryResult> queryToRun)
        {
            // The global lock makes lookup, creation and the owner switch one step, so two callers
            // with the same query id cannot both see isNew or switch owners at once.
            lock (_globalLock)
            {
                _logger.Debug($"function=CreateQueryRunner query_id={queryParams.Options.ContinualQueryOptions.queryId} started.");

                // Set only inside the GetOrAdd factory, which tells a runner created by this call
                // from one already present.
                bool isNew = false;

                // Use GetOrAdd with a factory method to ensure we don't start/switch if we don't need to
                var runner = _runners.GetOrAdd(queryParams.Options.ContinualQueryOptions.queryId, (_) =>
                {
                    _logger.Info($"function=CreateQueryRunner query_id={queryParams.Options.ContinualQueryOptions.queryId} creating new ContinualQueryRunner.");

                    var newRunner = CreateContinualQueryRunner(queryParams, queryToRun);
                    isNew = true;
                    return newRunner;
                });

                if (isNew)
                {
                    _logger.Debug($"function=CreateQueryRunner query_id={queryParams.Options.ContinualQueryOptions.queryId} calling StartCollectResultsAsync state=CreateNew");
                    // Start is not awaited; the caller gets its answer without waiting for the
                    // first collection.
                    var _ = runner.Start(queryParams.requestId, CancellationToken.None);
                    // A null return means the query runs on this node, since a new runner takes
                    // the local node id.
                    return null; // Newly created runner is always at this CU. No need to return Driver ID
                }

                // Check if we need to switch runners
                var ownerChanged = runner.TrySwitchOwner(queryParams.requestId, queryParams.Options.ContinualQueryOptions.driverId);
                _logger.Debug($"function=CreateQueryRunner query_id={queryParams.Options.ContinualQueryOptions.queryId} driverID={runner.DriverID} ownerChanged={ownerChanged} state=AlreadyExists");
                return runner.DriverID;
            }
        }


        private ContinualQueryRunner CreateContinualQueryRunner(QueryParams queryParams, Func<PartitionQueryResult> queryToRun)
        {
            // The ttl both builds the stopper and is passed to the runner; a ttl of zero or less
            // makes the stopper throw, so no runner is created or added.
            var ttl = TimeSpan.FromSeconds(queryParams.Options.ContinualQueryOptions.ttlSeconds);
            var intervalQueryStopper = new IntervalQueryStopper(ttl);
            var continualQueryRunner = new ContinualQueryRunner(
                queryParams.Options.ContinualQueryOptions.queryId,
                queryParams.Options.ContinualQueryOptions.driverId,
                queryParams.requestId,
                TimeSpan.FromMilliseconds(queryParams.Options.ContinualQueryOptions.collectInterval),
                intervalQueryStopper,
                queryToRun,
                ttl,
                _getLocalNodeId(),
                _partitionFactory.GetContinualQueryPartitionClient,
                StopContinualQueryById,
                _driverIDResolver,
                null
            );
            return continualQueryRunner;
        }

        /// <summary>
        /// Stops and removes the specified continual query from the collection.
        /// </summary>
        public async Task StopContinualQueryAsync(string queryId, string requestId)
        {
            // Check if we have a query with the requested ID and remove it from the collection if we do.
            // This will guarantee that the query will only be stopped once.
            if (_runners.TryRemove(queryId, out var runner))
            {
                _logger.Info($"function=StopContinualQueryAsync request_id={requestId} query_id={queryId} has been removed. Calling Stop()..");
                // The query will be disposed when it has finished stopping
                await runner.Stop(requestId, CancellationToken.None).ConfigureAwait(false);
                // Dispose runs only after Stop has finished; if Stop throws, the runner is already
                // removed but is not disposed.
                runner.Dispose();
            }
            else
            {
                _logger.Warn($"function=StopContinualQueryAsync request_id={requestId} query_id={queryId} not found in ContinualQueryRunnersManager.");
            }
        }

        /// <summary>
        /// Called when the query with the specified queryId has expired; stops it and removes it from the collection.
        /// </summary>
        /// <returns>A Task that represents the asynchronous operation.</returns>
        private async Task StopContinualQueryById(string queryId)
        {
            _logger.Info($"query_id={queryId} has been expired. Removing from ContinualQueryRunnersManager.");
            // "SelfExpired" marks the request id in the logs so expiry stops can be told apart
            // from stops asked for by a caller.
            await StopContinualQueryAsync(queryId, "SelfExpired");
        }

        public IEnumerator<IRunner> GetEnumerator() => _runners.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public int Count => _runners.Count;
        public string PartitionID => _getLocalNodeId();
    }
}
