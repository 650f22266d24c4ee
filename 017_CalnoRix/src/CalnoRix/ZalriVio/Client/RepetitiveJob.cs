/*
 * Runs DoJob repeatedly on a thread-pool task, waiting GetJobInterval between runs, until Stop
 * cancels the shared CancellationTokenSource. Subclasses supply the job, the interval and the
 * start, stop and error hooks. Start after Stop swaps in a fresh token source under syncRoot,
 * which lets the job be restarted. Calling Start twice without a Stop launches a second loop that
 * shares the same token.
 */
using log4net;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client
{
    public class RepetitiveJob : IRepetitiveJob
    {
        CancellationTokenSource cts = new CancellationTokenSource();
        protected object syncRoot = new object();

        private static readonly ILog logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.RepetitiveJob");

        public RepetitiveJob()
        {
        }

        public void Start()
        {
            logger.Info("RepetitiveJob= " +
                        GetType().FullName +
                        " is starting.");
            var token = CancellationToken.None;
            lock (syncRoot)
            {
                if (cts.IsCancellationRequested)
                {
                    cts = new CancellationTokenSource();
                }

                token = cts.Token;
                this.OnStarting();
            }

            // The task is not awaited. An exception from DoJob goes to OnJobError and the loop
            // continues, but cancellation during Task.Delay throws OperationCanceledException,
            // which ends the task.
            _ = Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        DoJob(token);
                    }
                    catch(Exception e)
                    {
                        OnJobError(e);
                    }

                    await Task.Delay(GetJobInterval(), token);
                }
            });
        }

        protected virtual void OnJobError(Exception e)
        {
        }

        protected virtual void OnStarting()
        {
        }

        protected virtual void OnStopping()
        {
        }

        protected virtual void DoJob(CancellationToken token)
        {
        }

        protected virtual TimeSpan GetJobInterval()
        {
            return TimeSpan.FromMinutes(1);
        }

        public void Stop()
        {
            lock (syncRoot)
            {
                // A second Stop, or a Stop after Dispose, returns here without logging or calling
                // OnStopping again.
                if (cts.IsCancellationRequested)
                {
                    return;
                }

                logger.Info("RepetitiveJob= " +
                            GetType().FullName +
                            " is stopping.");
                cts.Cancel();
                this.OnStopping();
            }
        }

        public void RunJobNow()
        {
            // Runs the job synchronously on the caller's thread, outside syncRoot and apart from
            // the loop, using whatever token is current.
            this.DoJob(this.cts.Token);
        }

        public void Dispose()
        {
            this.Stop();
        }
    }
}
