using System.Threading;

namespace CalnoRix.Threading
{
    /// <summary>
    /// Runs its jobs on the program's main thread, through the runspaces' synchronization
    /// context (sxSynchronizationContext); with no such context a job runs on the thread that
    /// hands it on.
    /// </summary>
    public class ApplicationRunspace : TimerRunspace
    {
        public ApplicationRunspace()
        {
        }

        protected override void DoQueue(Job job)
        {
            Post(job);
        }

        protected override void TimerElapsed(object state)
        {
            Job job = (Job)state;
            if (job.IsAborted || job.IsSuspended || job.Context.State == JobState.Running)
                return;
            Post(job);
        }

        private static void Post(Job job)
        {
            SynchronizationContext context = sxSynchronizationContext.Current;
            if (context == null)
                Invoke(job);
            else
                context.Post(state => Invoke((Job)state), job);
        }
    }
}
