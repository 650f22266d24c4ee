using System;
using System.Threading;

namespace CalnoRix.ZalriVio.Miscellaneous
{
    /// <summary>
    /// Work to run once, at or after a due time: an action, or a callback with its state.
    /// </summary>
    public class DelayedTask
    {
        public DelayedTask(DateTime dueTime, Action action)
        {
            DueTime = dueTime;
            Action = action;
        }

        public DelayedTask(DateTime dueTime, WaitCallback callback, object state)
        {
            DueTime = dueTime;
            Callback = callback;
            State = state;
        }

        public DateTime DueTime { get; private set; }

        public Action Action { get; private set; }

        public WaitCallback Callback { get; private set; }

        public object State { get; private set; }

        internal void Run()
        {
            if (Action != null)
                Action();
            else
                Callback(State);
        }
    }
}
