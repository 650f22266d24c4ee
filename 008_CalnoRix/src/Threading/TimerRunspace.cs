/*
 * Base for runspaces that can run jobs after a delay or on an interval. DoTimeJob asks the job's
 * TimerJobContext to call TimerElapsed on schedule, and CreateContext supplies that context type.
 */
using log4net;
using System;
using System.Threading;
using CalnoRix.General;
using System.Windows.Forms;

namespace CalnoRix.Threading
{
    public abstract class TimerRunspace : Runspace
    {
        protected TimerRunspace()
        {
        }

        protected override void DoTimeJob(Job job, TimeSpan dueIn, TimeSpan interval)
        {
            if (job.Context is TimerJobContext) {

                ((TimerJobContext)job.Context).TimeCallback(new TimerCallback(TimerElapsed), job, dueIn, interval);

                return;
            }

            throw new InvalidOperationException("Runspace does not support delayed execution.");
        }

        #region "Timer Implementation"

        protected virtual void TimerElapsed(object state)
        {
            #region "ThreadPool"
            Job j = ((Job)state);

            // A tick is dropped for an aborted or suspended job, or while its context reports
            // Running, so the next interval does not start a second run over a slow one.
            if (j.IsAborted || j.IsSuspended || j.Context.State == JobState.Running)
                return;

            Runspace.Invoke((Job)state);
            #endregion
        }

        #endregion

        protected override JobContext CreateContext()
        {
            return new TimerJobContext();
        }
    }
}
