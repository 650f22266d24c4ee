/*
 * Periodically starts a global aggregation through the injected aggregator, then waits up to 60
 * seconds for the aggregator to report the outcome through its completion or failure events. Each
 * DoJob cycle creates a fresh completion source in a shared field. The event handlers complete or
 * fault that source, and DoJob reads the result from it. OnStarting attaches the handlers and
 * OnStopping detaches them. The field is cleared at the end of every cycle, so events that arrive
 * between cycles are only logged.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Common.Logging;
using ZalriVio.Client.Base;
using ZalriVio.Client.Base.Jobs.RepetitiveAsyncJobs;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Events;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites
{
    /// <summary>
    /// Performs the task of periodic initiation of new aggregated data push to the cloud
    /// </summary>
    public class GlobalAggregationJob : RepetitiveAsyncJob
    {
        private static readonly ILog Logger = LogManager.GetLogger(nameof(GlobalAggregationJob));
        /// <summary>
        /// Upper bound on the wait after initiation; the wait also ends early if the job's token is
        /// cancelled.
        /// </summary>
        private static readonly TimeSpan TaskTimeout = TimeSpan.FromSeconds(60);

        private readonly IGlobalAggregator _globalAggregator;
        private readonly Action _incrementCycles;
        private readonly TimeSpan _aggregationInterval;
        /// <summary>
        /// Pending outcome of the cycle in progress, carrying the reported correlation id; null
        /// outside a running DoJob.
        /// </summary>
        private TaskCompletionSource<Guid> _globalAggregationTaskCompletionSource = null;

        private TaskCompletionSource<Guid> GlobalAggregationTaskCompletionSource
        {
            get { return _globalAggregationTaskCompletionSource; }
            set { _globalAggregationTaskCompletionSource = value; }
        }

        public GlobalAggregationJob(IGlobalAggregator globalAggregator, TimeSpan aggregationInterval, Action incrementCycles)
        {
            _globalAggregator = globalAggregator ?? throw new ArgumentNullException(nameof(globalAggregator));
            _incrementCycles = incrementCycles ?? throw new ArgumentNullException(nameof(incrementCycles));

            // The interval must be strictly greater than 3 seconds, so exactly 3 seconds is
            // rejected.
            if (aggregationInterval <= TimeSpan.FromSeconds(3))
            {
                throw new ArgumentException("aggregationInterval should be more than 3 sec");
            }

            _aggregationInterval = aggregationInterval;
        }

        protected override TimeSpan GetJobInterval()
        {
            return _aggregationInterval;
        }

        protected override void OnStarting()
        {
            // Handlers must be attached for events to reach the per-cycle completion source;
            // without them every cycle ends by timeout.
            _globalAggregator.GlobalAggregationDataCompleted += GlobalAggregationDataCompletedEventHandler;
            _globalAggregator.GlobalAggregationDataFailed += GlobalAggregationDataFailedEventHandler;
        }

        protected override void OnStopping()
        {
            _globalAggregator.GlobalAggregationDataCompleted -= GlobalAggregationDataCompletedEventHandler;
            _globalAggregator.GlobalAggregationDataFailed -= GlobalAggregationDataFailedEventHandler;
        }

        protected override async Task DoJob(CancellationToken token)
        {
            // Counted before any work, so cycles that later fail or time out are counted too.
            _incrementCycles();

            // Created before InitiateAggregation so an event raised during initiation already
            // finds a source to complete.
            _globalAggregationTaskCompletionSource = new TaskCompletionSource<Guid>();
            Guid correlationId = Guid.NewGuid();
            Logger.Debug($"event_name=StartingGlobalAggregationJob correlation_id={correlationId}");

            try
            {
                Logger.Debug($"event_name=InitiatingPushOfAggregationData correlation_id={correlationId}");

                Stopwatch stopWatch = Stopwatch.StartNew();

                await _globalAggregator.InitiateAggregation(correlationId, token);

                TimeSpan elapsedTime = stopWatch.Elapsed;

                Logger.Debug($"event_name=PushOfAggregationDataIsInitiated correlation_id={correlationId} total_time_sec={elapsedTime.TotalSeconds}");

                stopWatch.Restart();

                // WhenAny does not throw when the delay is cancelled; cancellation or timeout
                // simply ends the wait with the source still incomplete.
                await Task.WhenAny(GlobalAggregationTaskCompletionSource.Task, Task.Delay(TaskTimeout, token));

                TimeSpan waitingTime = stopWatch.Elapsed;

                Logger.Debug($"event_name=WaitingAggregationDataIsCompleted correlation_id={correlationId} waiting_time={waitingTime.TotalSeconds}");

                // Timeout or cancellation path: no result is read, and the finally block cancels
                // the source.
                if (!GlobalAggregationTaskCompletionSource.Task.IsCompleted)
                {
                    Logger.Error($"event_name=GlobalAggregationTaskWasNotCompleted correlation_id={correlationId}");
                    return;
                }

                Logger.Debug($"event_name=GettingAggregationResult correlation_id={correlationId}");

                // If the failure handler set an exception, this await rethrows it into the catch
                // blocks below.
                Guid aggregationCorrelationId = await GlobalAggregationTaskCompletionSource.Task;

                // A different id means the event belonged to another aggregation run; this is only
                // warned about, and the cycle is still logged as finished.
                if (aggregationCorrelationId != correlationId)
                {
                    Logger.Warn($"event_name=GlobalAggregationOutOfSync correlation_id={correlationId} aggregation_correlation_id={aggregationCorrelationId}");
                }

                Logger.Debug($"event_name=GlobalAggregationJobIsFinished correlation_id={correlationId}");
            }
            catch (BaseProtobufClientException ex)
            {
                // Protobuf client errors are logged with their status code and not rethrown,
                // unlike the general case below.
                Logger.Error($"event_name=InitiatePushOfAggregationDataIsFailed correlation_id={correlationId} status_code={ex.StatusCode}", ex);
            }
            catch (Exception ex)
            {
                Logger.Error($"event_name=GlobalAggregationJobIsFailed correlation_id={correlationId}", ex);
                throw;
            }
            finally
            {
                // TrySetCanceled has no effect on an already completed source; clearing the field
                // makes late events for this cycle fall into the handlers' null branch.
                _globalAggregationTaskCompletionSource.TrySetCanceled();
                _globalAggregationTaskCompletionSource = null;
            }
        }

        private void GlobalAggregationDataCompletedEventHandler(object sender, GlobalAggregationCompletedEventArgs e)
        {
            // Reached for events arriving between cycles, for example after a timeout or
            // cancellation.
            if (GlobalAggregationTaskCompletionSource == null)
            {
                Logger.Debug($"event_name=GlobalAggregationTaskCompletionSourceWasNotFound correlation_id={e.CorrelationId}");
                return;
            }

            GlobalAggregationTaskCompletionSource?.TrySetResult(e.CorrelationId);
        }

        private void GlobalAggregationDataFailedEventHandler(object sender, GlobalAggregationFailedEventArgs e)
        {
            if (GlobalAggregationTaskCompletionSource == null)
            {
                Logger.Debug($"event_name=GlobalAggregationTaskCompletionSourceWasNotFound correlation_id={e.CorrelationId}");
                return;
            }

            // Faults the pending task so that DoJob's await rethrows e.Exception.
            GlobalAggregationTaskCompletionSource?.SetException(e.Exception);
        }
    }
}
