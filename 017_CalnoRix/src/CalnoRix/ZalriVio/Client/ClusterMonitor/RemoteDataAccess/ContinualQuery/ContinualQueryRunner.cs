/*
 * Runs one partition's share of a continual query on a timer and pushes each result to the driver
 * node that currently owns the query. Start launches a background loop that asks the stop checker
 * whether to go on, runs the query delegate, sends the result through the client resolved for
 * DriverID, extends the TTL on success and then waits one interval. A failed send, or the checker
 * reporting self-expiry, ends the loop with a true result, which fires the expiration callback
 * once in a separate task. Stop and Start can be paired again by TrySwitchOwner to move the runner
 * to a new driver. Two locks guard shared state: one for the driver ID, and one for the started,
 * stopping and expired flags.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;
    using global::ClusterGateway;
    using global::ClusterGateway.ResultCache;
    using log4net;
    using CalnoRix.Bcl;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Store.Indexer;
    using CalnoRix.ZalriVio.Schema;
    using PartitionQueryResult = CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.PartitionQueryResult;

    /// <summary>
    /// Lifecycle is Created until Start, Running while the collection task runs, and Stopped once
    /// it ends. Stop followed by Start re-arms it, and Dispose is terminal.
    /// </summary>
    public class ContinualQueryRunner : IContinualQueryRunner, IRunner, IContinualQueryInfo, IDisposable
    {
        /// <summary>
        /// Maps a driver ID to the client used to reach that driver. Both callers treat a null
        /// return as a failure and log it rather than throwing.
        /// </summary>
        public delegate IContinualQueryDataNodeService<ZalriVioRecordData> GetContinualQueryPartitionClient(
            string driverId);

        private readonly ILogger m_logger;

        /**
         *  The interval period component uses to collect query results.
         */
        private readonly TimeSpan m_queryResultCollectInterval;

        /**
         *  The checker determines if collecting result should be stopped.
         */
        private readonly IIntervalQueryStopper m_queryStopChcker;

        /**
         * The unique ID of this Runner
         */
        private readonly string m_queryRunnerId;

        /**
         *  The flag indicates if this Runner has been requested to stop.
         */
        private volatile bool m_isStopping;

        /**
         *  The flag indicates if this Runner has been disposed.
         */
        private volatile bool m_isDisposed;

        /**
         *  The component used to cancel the query operation.
         */
        private CancellationTokenSource m_cancellationSource;

        /**
         *  The callback will be invoked when Runner is expired.
         */
        private readonly Func<string, Task> m_onRunnerExpirationCallback;
        /**
         * The DriverID resolver for this specific query
         */
        private readonly IDriverIDResolver<string> m_driverIdProvider;

        /**
         * The node ID.
         */
        private string m_driverId;

        /// <summary>
        /// Guards m_driverId. TrySwitchOwner holds it across the whole check-and-swap, so no reader
        /// sees a half-decided owner.
        /// </summary>
        private readonly object m_threadUpdateDriverID = new object();

        /// <summary>
        /// Set to the UTC time of each Start, so after an owner switch it reflects the restart, not
        /// the first start.
        /// </summary>
        private DateTime? m_startTime;

        /**
         *  The node ID running this query.
         */
        private readonly string m_partitionId;

        /**
         *  The callback to get the remote query run.
         */
        private readonly GetContinualQueryPartitionClient m_getQueryClientCallback;

        /**
         *  The TTL of this query.
         */
        private readonly TimeSpan m_queryTtl;

        /**
         * The logicalQueryID ID.
         */
        private readonly string m_logicalQueryID;

        /**
         * The query that produces the partition result.
         */
        private readonly Func<PartitionQueryResult> m_query;

        /**
         *  The flag indicates if this Runner has been expired.
         */
        private bool m_isExpired;

        /**
         *  The flag indicates if this Runner has been started.
         */
        private bool m_isStarted;

        /**
         *  The task of query result collecting.
         */
        private Task m_queryTask;

        /// <summary>
        /// Guards m_isStarted, m_isStopping and m_isExpired. This makes start, stop and expiry
        /// decisions atomic against each other.
        /// </summary>
        private readonly object m_threadStartLocker = new object();

        /**
         * The duration object.
         */
        private readonly Stopwatch m_durationStopwatch = new Stopwatch();

        public ContinualQueryRunner(
            string queryId,
            string driverId,
            string requestId,
            TimeSpan collectInterval,
            IIntervalQueryStopper intervalStopChecker,
            Func<PartitionQueryResult> query,
            TimeSpan queryTtl,
            string localNodeID,
            GetContinualQueryPartitionClient getContinualQueryPartitionClient,
            Func<string, Task> onExpirationCallback,
            IDriverIDResolver<string> driverIdProvider,
            ILogger queryLogger = null)
        {
            // When no logger is injected, one is built from the log4net logger named after this
            // class.
            m_logger = queryLogger ?? new QueryLogger(LogManager.GetLogger(nameof(ContinualQueryRunner)), false);

            m_logger.Debug("Initializing ContinualQueryRunner...");

            // queryId, intervalStopChecker, query, getContinualQueryPartitionClient and
            // localNodeID must not be null. The driver ID, request ID, resolver and expiration
            // callback are stored as given.
            m_logicalQueryID = queryId ?? throw new ArgumentNullException(nameof(queryId));

            // Goes through the private setter, so the first write already takes the driver-ID
            // lock.
            DriverID = driverId;
            m_queryRunnerId = requestId;
            m_queryResultCollectInterval = collectInterval;
            m_queryStopChcker = intervalStopChecker ?? throw new ArgumentNullException(nameof(intervalStopChecker));
            m_query = query ?? throw new ArgumentNullException(nameof(query));
            m_getQueryClientCallback =
                getContinualQueryPartitionClient ?? throw new ArgumentNullException(nameof(getContinualQueryPartitionClient));
            m_driverIdProvider = driverIdProvider;
            if (onExpirationCallback != null)
            {
                m_onRunnerExpirationCallback = onExpirationCallback;
            }

            m_queryTtl = queryTtl;
            m_partitionId = localNodeID ?? throw new ArgumentNullException(nameof(localNodeID));

            m_logger.Debug(
                $"ContinualQueryRunner initialized with id={ID} query_id={LogicalQueryID} DriverID={DriverID} _responseInterval ={m_queryResultCollectInterval}");
        }

        public string ID => m_queryRunnerId;
        public string DriverID
        {
            get
            {
                lock (m_threadUpdateDriverID)
                {
                    return m_driverId;
                }
            }

            private set
            {
                lock (m_threadUpdateDriverID)
                {
                    m_driverId = value;
                }
            }
        }

        public DateTime? StartTime
        {
            get => m_startTime;
            set => m_startTime = value;
        }

        /// <summary>
        /// Comes straight from the stop checker, so it reflects whatever end time the checker holds
        /// after ExtendTtl calls.
        /// </summary>
        public DateTime? ExpectedEndTime => m_queryStopChcker.ExpectedEndTime;

        /// <summary>
        /// The stopwatch is restarted by every Start and stopped by Stop and Dispose. After an
        /// owner switch it measures only the current run.
        /// </summary>
        public TimeSpan Duration => m_durationStopwatch.Elapsed;

        /// <summary>
        /// Alias of DriverID, with the same locking.
        /// </summary>
        public string OwnerDriverID => DriverID;

        public string PartitionID => m_partitionId;

        public TimeSpan QueryTtl => m_queryTtl;

        public string LogicalQueryID => m_logicalQueryID;

        public bool IsExpired => m_isExpired;

        /// <summary>
        /// Derived only from the collection task. A faulted or canceled task also reports Stopped,
        /// and a restart replaces the task, so the state goes back to Running.
        /// </summary>
        public StateEnum State
        {
            get
            {
                if (m_queryTask == null)
                {
                    return StateEnum.Created;
                }

                if (m_queryTask.IsCompleted)
                {
                    return StateEnum.Stopped;
                }

                return StateEnum.Running;
            }
        }


        /// <summary>
        /// Returns as soon as the collection task is launched; it does not wait for any query
        /// iteration.
        /// </summary>
        public Task Start(string requestId, CancellationToken cancellationToken)
        {
            m_logger.Debug($"function=Start requestId={requestId} state=start");

            lock (m_threadStartLocker)
            {
                // A second Start while a run is active is rejected, so at most one collection loop
                // exists per runner until Stop clears m_isStarted.
                if (m_isStarted)
                {
                    m_logger.Warn($"function=Start requestId={requestId} state=aborted");
                    return Task.FromCanceled(cancellationToken);
                }

                m_isStarted = true;
            }

            // A fresh source is created on every start, so a source canceled by an earlier Stop is
            // never reused.
            m_cancellationSource = new CancellationTokenSource();

            m_logger.VerboseEvent("StartCollectResultsAsync",
                new Tuple<string, object>("logical_query_id", LogicalQueryID),
                new Tuple<string, object>("requestId", requestId),
                new Tuple<string, object>("query_id", ID),
                new Tuple<string, object>("node_id", PartitionID),
                new Tuple<string, object>("driver_id", DriverID),
                new Tuple<string, object>("collect_interval", m_queryResultCollectInterval),
                new Tuple<string, object>("query_ttl", QueryTtl),
                new Tuple<string, object>("start_time",Microsoft.IdentityModel.Tokens.EpochTime.GetIntDate(DateTime.UtcNow)));

            // The stopwatch and the stop checker are both reset before the loop first polls
            // ShouldStop, so duration and end-time tracking start together.
            m_durationStopwatch.Restart();
            m_queryStopChcker.Restart();
            StartTime = DateTime.UtcNow;
            // If cancellationToken is already canceled, Task.Run never runs the delegate, and the
            // task ends Canceled, which State reports as Stopped.
            m_queryTask = Task.Run(async () =>
            {
                try
                {
                    // A true result means the run ended by self-expiry or a failed update. The
                    // outer task does not await the inner one, so m_queryTask completes as soon as
                    // the loop ends, however long the expiration handler takes.
                    if (await RunQueryPeriodicallyAsync().ConfigureAwait(false))
                    {
                        // Must run in a new task to avoid thread blocking
                        var _ = Task.Run(async () =>
                        {
                            try
                            {
                                await RaiseExpiredAsync().ConfigureAwait(false);
                            }
                            catch (Exception e)
                            {
                                m_logger.Error("RaiseExpiredAsync failed", e);
                            }
                        }, cancellationToken);
                    }
                }
                catch (Exception ex)
                {
                    m_logger.Error(
                        $"function=Start requestId={requestId} id={ID} query_id={LogicalQueryID} Error starting collection of results",
                        ex);
                }
            }, cancellationToken);

            m_logger.Info($"function=Start requestId={requestId} state=completed.");

            lock (m_threadStartLocker)
            {
                // Stop sets m_isStopping and never clears it. Clearing it here is what lets a
                // later Stop proceed after a restart.
                m_isStopping = false;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Marks the runner expired and notifies the owner through the expiration callback, passing
        /// the logical query ID rather than the runner ID.
        /// </summary>
        private async Task RaiseExpiredAsync()
        {
            m_logger.Info($"function=RaiseExpiredAsync id={ID} query_id={LogicalQueryID} query has been self expired.");
            lock (m_threadStartLocker)
            {
                // m_isExpired is never reset, so the callback fires at most once over the runner's
                // lifetime, and never after Dispose.
                if (m_isExpired || m_isDisposed)
                {
                    m_logger.Debug(
                        $"function=RaiseExpiredAsync id={ID} query_id={LogicalQueryID} Query is already expired or disposed. Not raising expired event.");
                    return;
                }

                m_isExpired = true;
            }

            m_logger.Info(
                $"function=RaiseExpiredAsync id={ID} query_id={LogicalQueryID} Raising expired event.");

            // Handler failures are logged as warnings and swallowed, so they never reach the task
            // that launched this method.
            try
            {
                await m_onRunnerExpirationCallback(LogicalQueryID).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                m_logger.Warn($"Runner Expired handler error: {ex}");
            }
        }

        /// <summary>
        /// A zero or negative TTL leaves the end time untouched. The checker's extension call is
        /// not awaited and its task is discarded.
        /// </summary>
        private Task ExtendTtl(TimeSpan queryTtl)
        {
            if (queryTtl > TimeSpan.Zero)
            {
                m_logger.Debug($"id={ID} query_id={LogicalQueryID} Extending query end time by {queryTtl}");
                m_queryStopChcker.ExtendQueryEndTimeAsync(queryTtl);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// isSelfExpired only feeds the close event; it does not change the stopping steps.
        /// </summary>
        public async Task Stop(string requestId, CancellationToken cancellationToken, bool isSelfExpired = false)
        {
            // After Dispose, Stop returns at once without waiting for the loop.
            if (m_isDisposed)
            {
                return;
            }

            lock (m_threadStartLocker)
            {
                // Repeated or concurrent Stops return early. Only the first proceeds until the
                // next Start clears the flag.
                if (m_isStopping)
                {
                    m_logger.Debug($"function=Stop id={ID} request_id={requestId} query_id={LogicalQueryID} Stop is already in progress.");
                    return;
                }

                m_isStopping = true;
            }

            m_logger.Debug(
                $"function=Stop id={ID} request_id={requestId} query_id={LogicalQueryID} Closing ContinualQueryRunner...");

            Exception exc =null;
            try
            {
                // The loop's condition asks this checker, and its delay waits on the checker's
                // token, so the checker is stopped before waiting on the task.
                m_queryStopChcker.Stop();
                m_cancellationSource?.Cancel();

                var task = m_queryTask;
                // Skips the wait when Stop runs inside the collection task itself. Awaiting its
                // own task would never finish.
                if (task != null && Task.CurrentId != task.Id)
                {
                    m_logger.Info($"function=Stop id={ID} request_id={requestId} query_id={LogicalQueryID} Waiting for ongoing query operations to complete...");
                    try
                    {
                        await task;
                    }
                    catch (Exception e)
                    {
                        m_logger.Error($"function=Stop id={ID} request_id={requestId} query_id={LogicalQueryID} Error waiting for query task completion", e);
                    }
                }

                // Freezes Duration at the run's length and clears m_isStarted. TrySwitchOwner
                // relies on this so its following Start is not rejected.
                m_durationStopwatch.Stop();
                lock (m_threadStartLocker)
                {
                    m_isStarted = false;
                }
                m_logger.Info(
                    $"function=Stop id={ID} request_id={requestId} query_id={LogicalQueryID} ContinualQueryRunner closed successfully.");
            }
            catch (Exception ex)
            {
                exc = ex;
                m_logger.Error(
                    $"function=Stop id={ID} request_id={requestId} query_id={LogicalQueryID} Error while closing ContinualQueryRunner",ex);
            }
            finally
            {
                // Sits in finally so the close event is emitted even when stopping fails. Its
                // start_time field is the close time in Unix epoch seconds.
                m_logger.VerboseEvent("CloseContinualQueryRunner",
                    new Tuple<string, object>("logical_query_id", LogicalQueryID),
                    new Tuple<string, object>("query_id", ID),
                    new Tuple<string, object>("requestId", requestId),
                    new Tuple<string, object>("node_id", PartitionID),
                    new Tuple<string, object>("driver_id", DriverID),
                    new Tuple<string, object>("query_ttl", QueryTtl),
                    new Tuple<string, object>("start_time", Microsoft.IdentityModel.Tokens.EpochTime.GetIntDate(DateTime.UtcNow)),
                    new Tuple<string, object>("is_expired", isSelfExpired),
                    new Tuple<string, object>("query_runner_duration", m_durationStopwatch.ElapsedMilliseconds),
                    new Tuple<string, object>("exception", exc?.Message));
            }
        }

        /// <summary>
        /// Returns false when disposed or when the resolver declines the change. Otherwise it swaps
        /// the owner, restarts the runner and returns true.
        /// </summary>
        public async Task<bool> TrySwitchOwner(string requestId, string newDriverId)
        {
            if (m_isDisposed)
            {
                return false;
            }
            string oldDriverID = null;
            lock (m_threadUpdateDriverID)
            {
                // Reading DriverID here re-enters the lock already held, which Monitor allows. The
                // check and the swap therefore happen as one step.
                if (!m_driverIdProvider.ShouldChangeDriverID(DriverID, newDriverId))
                {
                    m_logger.Debug(
                        $"function=TrySwitchOwner id={ID} query_id={LogicalQueryID} requestId={requestId} DriverID={DriverID} state=NoChanged");
                    return false;
                }

                oldDriverID = DriverID;
                DriverID = newDriverId;
            }

            // Order matters: the loop is stopped first, then the old driver is told the new owner,
            // then a fresh loop starts sending to the new DriverID.
            await  Stop(requestId, CancellationToken.None,false);
            await UpdateOnNewDriverID(oldDriverID, newDriverId);
            // A failed handover in UpdateOnNewDriverID is only logged, so the restart happens
            // regardless.
            await Start(requestId, CancellationToken.None);

            m_logger.Debug(
                $"function=TrySwitchOwner id={ID} query_id={LogicalQueryID} requestId={requestId} oldDriverID={oldDriverID} newDriverId={newDriverId} state=driverIdChanged");

            return true;
        }
        /// <summary>
        /// Asks the old driver's client to record newDriverId as the owner. Every failure,
        /// including a null client, is logged and swallowed.
        /// </summary>
        private async Task UpdateOnNewDriverID(string oldDriverID, string newDriverId)
        {
            m_logger.Debug($"function=UpdateOnNewDriverID id={ID} query_id={LogicalQueryID}");
            try
            {
                using var tsource = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                try
                {

                    var client = m_getQueryClientCallback(oldDriverID);
                    if (client == null)
                    {
                        m_logger.Error(
                            $"function=UpdateOnNewDriverID id={ID} query_id={LogicalQueryID} driverID={oldDriverID} Failed to get driver client");
                    }
                    else
                    {
                        var success = await client.TryUpdateNewOwnerAsync(LogicalQueryID, newDriverId).ConfigureAwait(false);

                        if (success)
                        {
                            m_logger.Info($"function=UpdateOnNewDriverID id={ID} query_id={LogicalQueryID} driverID={oldDriverID} success=True calling ExtendTtl.");
                        }
                    }
                }
                catch (TimeoutException)
                {
                    m_logger.Error(
                        $"function=UpdateOnNewDriverID id={ID} query_id={LogicalQueryID} driverID={oldDriverID} Operation timed out");
                }
                catch (Exception ex)
                {
                    m_logger.Error(
                        $"function=UpdateOnNewDriverID id={ID} query_id={LogicalQueryID} driverID={oldDriverID} Failed to update query result", ex);
                }
            }
            catch (Exception ex)
            {
                m_logger.Error(
                    $"function=UpdateOnNewDriverID id={ID} query_id={LogicalQueryID} Unexpected error", ex);
            }
        }

        /// <summary>
        /// Returns true when an update fails. Otherwise it returns the isSelfExpired value from the
        /// most recent ShouldStop call, including when the delay is canceled.
        /// </summary>
        private async Task<bool> RunQueryPeriodicallyAsync()
        {
            m_logger.Debug($"function=RunQueryPeriodicallyAsync id={ID} query_id={LogicalQueryID} state=start");
            // Counts iterations from 1. It is logged as interval_count and in per-iteration
            // errors.
            var queryExpiryCounter = 0;
            var isSelfExpired = false;
            while (!m_queryStopChcker.ShouldStop(out isSelfExpired))
            {
                queryExpiryCounter++;

                try
                {
                    var sw = Stopwatch.StartNew();
                    // The query runs inline on the loop's thread, and each result is stamped with
                    // the local partition ID before sending.
                    var p = m_query();
                    p.PartitionId = PartitionID;
                    var updateDbTime = Stopwatch.StartNew();
                    var isUpdatedSuccessfully = await TryUpdateQueryResultAsync(p);
                    updateDbTime.Stop();
                    m_logger.VerboseEvent("RunQueryPeriodicallyAsync",
                        new Tuple<string, object>("logical_query_id", LogicalQueryID),
                        new Tuple<string, object>("query_id", ID),
                        new Tuple<string, object>("node_id", PartitionID),
                        new Tuple<string, object>("driver_id", DriverID),
                        new Tuple<string, object>("duration", sw.ElapsedMilliseconds),
                        new Tuple<string, object>("scanned_db_time", p.ScannDBTime),
                        new Tuple<string, object>("try_update_duration", updateDbTime.ElapsedMilliseconds),
                        new Tuple<string, object>("is_updated", isUpdatedSuccessfully),
                        new Tuple<string, object>("interval_count", queryExpiryCounter));
                    sw.Stop();

                    // Any false from TryUpdateQueryResultAsync ends the loop as self-expired. That
                    // covers a null client, a timeout, a client exception or a plain false reply.
                    // For example, a null client returns false here, which makes Start raise
                    // expiration. Exceptions thrown by the query itself are caught below, and the
                    // loop carries on.
                    if (!isUpdatedSuccessfully)
                    {
                        m_logger.Warn(
                            $"function=RunQueryPeriodicallyAsync id={ID} query_id={LogicalQueryID} Query result update failed.");
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    m_logger.Error(
                        $"function=RunQueryPeriodicallyAsync id={ID} query_id={LogicalQueryID} Error running query iteration {queryExpiryCounter}", ex);
                }

                try
                {
                    // The wait starts after the iteration finishes, so iterations are spaced by
                    // interval plus work time. With a 5 s interval and a 1.2 s iteration, starts
                    // fall about 6.2 s apart.
                    await Task.Delay(m_queryResultCollectInterval, m_queryStopChcker.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    m_logger.Debug(
                        $"function=RunQueryPeriodicallyAsync id={ID} query_id={LogicalQueryID} Delay was canceled.");
                    break;
                }
            }

            m_logger.Debug(
                $"function=RunQueryPeriodicallyAsync id={ID} query_id={LogicalQueryID} isSelfExpired={isSelfExpired} state=completed");

            return isSelfExpired;
        }

        /// <summary>
        /// Tries to update the query result
        /// </summary>
        private async Task<bool> TryUpdateQueryResultAsync(PartitionQueryResult result)
        {
            m_logger.Debug($"function=TryUpdateQueryResultAsync id={ID} query_id={LogicalQueryID}");
            try
            {
                // The driver ID is read once, so the client and the log lines agree even if
                // TrySwitchOwner changes the owner mid-call.
                var driverID = DriverID;
                var client = m_getQueryClientCallback(driverID);
                if (client == null)
                {
                    m_logger.Error(
                        $"function=TryUpdateQueryResultAsync id={ID} query_id={LogicalQueryID} driverID={driverID} Failed to get driver client");
                    return false;
                }

                try
                {
                    var isUpdated = await client.TryUpdateQueryResultAsync(LogicalQueryID, result).ConfigureAwait(false);

                    // A false reply from the client falls through to the final return false
                    // without its own log entry.
                    if (isUpdated)
                    {
                        // Each successful send pushes the end time out by QueryTtl. This keeps the
                        // query alive as long as updates keep succeeding.
                        var _ = ExtendTtl(QueryTtl);

                        m_logger.Info($"function=TryUpdateQueryResultAsync id={ID} query_id={LogicalQueryID} driverID={driverID} success=True calling ExtendTtl.");
                        return true;
                    }
                }
                catch (TimeoutException e)
                {
                    m_logger.Error(
                        $"function=TryUpdateQueryResultAsync id={ID} query_id={LogicalQueryID} driverID={driverID} Operation timed out",e);
                    return false;
                }
                catch (Exception ex)
                {
                    m_logger.Error(
                        $"function=TryUpdateQueryResultAsync id={ID} query_id={LogicalQueryID} driverID={driverID} Failed to update query result", ex);
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_logger.Error(
                    $"function=TryUpdateQueryResultAsync id={ID} query_id={LogicalQueryID} Unexpected error", ex);
            }
            return false;
        }

        /// <summary>
        /// Repeated calls are no-ops. Dispose does not wait for the collection task.
        /// </summary>
        public void Dispose()
        {
            if (m_isDisposed)
            {
                return;
            }

            // The flag is set first, so Stop, TrySwitchOwner and RaiseExpiredAsync see the runner
            // as disposed while cleanup runs.
            m_isDisposed = true;
            m_cancellationSource?.Cancel();
            m_cancellationSource?.Dispose();
            m_queryStopChcker?.Dispose();
            m_durationStopwatch.Stop();
        }
    }
}
