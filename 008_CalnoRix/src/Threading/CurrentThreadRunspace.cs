/*
 * Runs each queued job synchronously on the caller's thread through Runspace.Invoke, so DoQueue
 * returns only after that call returns. It rejects delayed or repeating jobs because it has no
 * timer.
 */
using log4net;
using System;
using CalnoRix.General;
using System.Windows.Forms;


namespace CalnoRix.Threading
{
    public class CurrentThreadRunspace : Runspace
    {
        public CurrentThreadRunspace() 
        {
        }

        protected override void DoQueue(Threading.Job job)
        {
            Runspace.Invoke(job);
        }

        protected override void DoTimeJob(Job job, TimeSpan dueIn, TimeSpan interval)
        {
            throw new InvalidOperationException("Runspace does not support delayed execution.");
        }
    }
}
