using System;
using System.Threading;

namespace paConsole.UI.AWS.CollectionRules.Providers
{
    /// <summary>
    /// Only the last action given within the delay runs; each call restarts the wait.
    /// </summary>
    public class DebounceActionProvider : IDebounceActionProvider
    {
        private Timer _debounceDelayTimer;
        private Action _currentAction;
        private readonly int _debounceDelayMilliseconds;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebounceActionProvider"/> class.
        /// </summary>
        public DebounceActionProvider(int delayMilliseconds)
        {
            _debounceDelayMilliseconds = delayMilliseconds;
        }

        /// <summary>
        /// Runs the passed action, with a debounce delay.
        /// </summary>
        public void RunDebounced(Action action)
        {
            _currentAction = action;

            // Disposing the old one-shot timer cancels a pending run; a callback already started
            // may still run.
            _debounceDelayTimer?.Dispose();
            // Period -1 means the timer fires once, on a thread-pool thread, not the UI thread.
            _debounceDelayTimer = new Timer(CallCurrentAction, null, _debounceDelayMilliseconds, -1);
        }

        private void CallCurrentAction(object state)
        {
            // Reads the latest action when it fires, so a replaced action is never run.
            _currentAction?.Invoke();
        }
    }
}
