/*
 * Runs an abstract job over and over on a dedicated thread, pausing between runs for an interval
 * the subclass supplies, until stopped. Start and Stop share SyncRoot and one cancellation source:
 * Start calls OnStarting and launches the loop thread, while Stop calls OnStopping, cancels, then
 * waits for the thread. An exception from a single run goes to OnJobError and does not end the
 * loop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;

namespace CalnoRix.ZalriVio.Client
{
    public abstract class RepetitiveAsyncJob : IRepetitiveJob, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.RepetitiveAsyncJob");

        private Thread jobThread;

        private Thread JobThread { get => jobThread; set => jobThread = value; }

        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        protected object SyncRoot = new object();

        public void Start()
        {
            Log.Info("event_name=StartingRepetitiveAsyncJob job_name=" + GetType().FullName);
            lock (SyncRoot)
            {
                // A source cancelled by an earlier Stop cannot be reused, so replacing it lets the
                // job start again after stopping.
                if (cancellationTokenSource.IsCancellationRequested)
                {
                    cancellationTokenSource = new CancellationTokenSource();
                }

                OnStarting();
                JobThread = new Thread(RunJobLoop);
                JobThread.Start();
            }
        }

        protected abstract void OnStarting();
        protected abstract void OnStopping();
        protected abstract Task DoJob(CancellationToken token);
        protected abstract TimeSpan GetJobInterval();

        private void RunJobLoop()
        {
            CancellationToken token;
            lock (SyncRoot)
            {
                // The token is captured once, so this thread keeps following the source that was
                // current when it began.
                token = cancellationTokenSource.Token;
            }

            try
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        DoJob(token).GetAwaiter().GetResult();
                    }
                    catch (Exception e)
                    {
                        OnJobError(e);
                    }

                    // Cancellation during the pause makes Wait throw, so the loop ends through the
                    // outer catch rather than through the while condition.
                    Task.Delay(GetJobInterval(), token).Wait(token);
                }
            }
            catch (Exception e)
            {
                Log.Info("event_name=RepetitiveAsyncJobIsFailed job_name=" + GetType().FullName, e);
            }
        }

        public void Stop()
        {
            lock (SyncRoot)
            {
                // Makes a repeated Stop, or Dispose after Stop, a no-op; Stop without an earlier
                // Start still runs OnStopping and cancels, with no thread to join.
                if (cancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                Log.Info("event_name=StoppingRepetitiveAsyncJob job_name=" + GetType().FullName);
                OnStopping();
                cancellationTokenSource.Cancel();
                JobThread?.Join();
                JobThread = null;
            }
        }

        protected virtual void OnJobError(Exception e)
        {
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
