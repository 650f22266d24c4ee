/*
 * Hands each queued job to the .NET thread pool through TimerElapsed, so immediate jobs get the
 * same aborted, suspended and running checks as timed ones.
 */
using log4net;
using System.Threading;
using CalnoRix.General;
using System.Windows.Forms;

namespace CalnoRix.Threading
{
    public class ThreadPoolRunspace:TimerRunspace
    {
        public ThreadPoolRunspace() 
        {
        }

        protected override void DoQueue(Threading.Job job)
        {
            bool res = System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(TimerElapsed), job);
        }
    }
}
