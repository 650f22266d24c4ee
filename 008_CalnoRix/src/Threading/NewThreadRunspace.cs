/*
 * Runs each queued job and each timer tick on its own new background thread, which then hands the
 * job to the base class's TimerElapsed handling.
 */
using log4net;
using System.Threading;
using CalnoRix.General;
using System.Windows.Forms;

namespace CalnoRix.Threading
{
    public class NewThreadRunspace:TimerRunspace
    {
        public NewThreadRunspace() 
        {
        }

        protected override void DoQueue(Threading.Job job)
        {
            var thread = new Thread(new ParameterizedThreadStart(this.DoTimerElapsed));
            thread.IsBackground = true;

            thread.Start(job);
        }

        #region "New Thread"
        protected override void TimerElapsed(object state)
        {
            var thread = new Thread(new ParameterizedThreadStart(this.DoTimerElapsed));
            thread.IsBackground = true;

            thread.Start(state);
        }

        /// <summary>
        /// Calls base rather than the override, since the override would start another thread that
        /// lands here again, without end.
        /// </summary>
        private void DoTimerElapsed(object state)
        {
            base.TimerElapsed(state);
        }
        #endregion
    }
}
