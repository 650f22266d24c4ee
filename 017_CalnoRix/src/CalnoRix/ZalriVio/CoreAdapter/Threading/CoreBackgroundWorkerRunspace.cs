/*
 * Runs queued and timed jobs on the thread pool, giving each job its own async loop that honours
 * its start delay and repeat interval. All loops share one cancellation source, which disposal
 * cancels to stop them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.Threading;

namespace CalnoRix.ZalriVio.CoreAdapter.Threading
{
    /// <summary>
    /// Executes all jobs on the default TaskScheduler, i.e. the Thread Pool.
    /// </summary>
    public class CoreBackgroundWorkerRunspace : Runspace
    {
        static ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapter.Threading.CoreBackgroundWorkerRunspace");

        /// <summary>
        /// Shared by all job loops; cancelling it in OnDisposing stops every loop that is still
        /// running.
        /// </summary>
        private readonly CancellationTokenSource _ts;

        public CoreBackgroundWorkerRunspace()
        {
            _ts = new CancellationTokenSource();
        }

        protected override void DoQueue(Job job)
        {
            // The returned task is not awaited, so DoQueue returns at the loop's first await and
            // the loop's own catch handles any error.
            RunJobLoop(job, _ts.Token);
        }

        /// <summary>
        /// dueIn and interval are ignored; timing comes only from job.Context.StartDelay and
        /// RepeatInterval.
        /// </summary>
        protected override void DoTimeJob(Job job, TimeSpan dueIn, TimeSpan interval)
        {
            DoQueue(job);
        }

        protected async Task RunJobLoop(Job job, CancellationToken token)
        {
            try
            {
                // An infinite StartDelay means the job never starts.
                if (job.IsAborted || token.IsCancellationRequested || job.Context.StartDelay == Timeout.InfiniteTimeSpan)
                    return;

                if (job.Context.StartDelay > TimeSpan.Zero)
                    await Task.Delay(job.Context.StartDelay, token);

                do
                {
                    Task repeatDelay = Task.FromResult(false);

                    // With a zero or negative interval, repeatDelay stays already complete and the
                    // loop reruns as soon as the run finishes. Only an infinite interval ends the
                    // loop after one run.
                    if (job.Context.RepeatInterval > TimeSpan.Zero)
                        repeatDelay = Task.Delay(job.Context.RepeatInterval, token);

                    // The next round waits for both the interval and the run, so a 5s interval
                    // with an 8s run starts the next run at 8s.
                    await Task.WhenAll(repeatDelay, RunJob(job, token));
                }
                while (!job.IsAborted && !token.IsCancellationRequested && job.Context.RepeatInterval != Timeout.InfiniteTimeSpan);
            }
            catch (Exception e)
            {
                // Cancelling the token makes Task.Delay throw TaskCanceledException, which is also
                // logged here as a failure.
                log.Error($"Job={job.Id} Tag={job.Tag} Name={job.Name} failed", e);
            }
        }


        private Task RunJob(Job job, CancellationToken token)
        {
            // A suspended job skips only this round; the loop keeps waiting and checks again next
            // time.
            if (job.IsSuspended)
                return Task.FromResult(false);

            return Task.Run(() => { Invoke(job); }, token);
        }

        protected override void OnDisposing(bool managed)
        {
            base.OnDisposing(managed);

            // Cancelling before Dispose lets pending delays end before the source is released.
            _ts?.Cancel();
            _ts?.Dispose();
        }
    }
}
