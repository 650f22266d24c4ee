/*
 * Runs a silent-login action through MultipleThreadsTaskWait, with a retry delay that backs off on
 * failure and resets on success. The session provider's LoginSimulated and LoginSimulatedFailed
 * events drive it: failures reschedule the action after the current delay, and a success completes
 * the TaskCompletionSource that StartSimulateLogin awaits. InitEvents must be called first,
 * because only the success handler ever completes that awaited task.
 */
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Synchronization;
using System;
using System.Threading.Tasks;
using log4net;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders
{
    public class SimulateLoginManager
    {
        protected static ILog Log = LogManager.GetLogger("SimulateLoginManager");

        /// <summary>
        /// Backoff ladder indexed by _taskDelayIndex. Successive failures step through 5, 5, 10 and
        /// 60 minutes, and every failure after the third stays at 60 minutes.
        /// </summary>
        readonly TimeSpan[] _tasksDelay = new TimeSpan[] { TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(60) };
        private readonly object _simulateLoginLock = new object();
        private readonly  object _actionLock = new object();
        private readonly object _updateSilentLoginTaskLock = new object();

        private Action _action;
        private int _taskDelayIndex;
        private readonly MultipleThreadsTaskWait _globaLoginSilentTaskWait;
        private bool _simulateLoginEventAdded;
        private TaskCompletionSource<bool> _simulateLoginSuccessTask;

        public SimulateLoginManager()
        {
            _globaLoginSilentTaskWait = new MultipleThreadsTaskWait();
            _taskDelayIndex = 0;
            _simulateLoginSuccessTask = new TaskCompletionSource<bool>();
        }

        public void InitEvents(IZalriVioSessionProvider zalriVioSessionProvider)
        {
            lock (_simulateLoginLock)
            {
                // Prevents a second subscription, which would run each handler twice per event and
                // advance the backoff two steps for every failure.
                if (_simulateLoginEventAdded)
                {
                    return;
                }
                zalriVioSessionProvider.LoginSimulated += LoginSimulatedSuccessHandler;
                zalriVioSessionProvider.LoginSimulatedFailed += LoginSimulatedFailHandler;
                _simulateLoginEventAdded = true;
            }
        }

        public async Task StartSimulateLogin(Action action)
        {
            lock (_actionLock)
            {
                // Only the first action is kept, so later calls reuse it and ignore their
                // argument.
                if (_action == null)
                {
                    _action = action;
                }
            }

            Log.Debug("StartSimulateLogin");
            // Schedules the action with whatever delay the last success or failure left selected,
            // and the returned task is not awaited.
            var task = _globaLoginSilentTaskWait.Run(_action, _tasksDelay[_taskDelayIndex]);

            //this task is set when we receive the LoginSimulatedSuccessHandler event
            bool res = await _simulateLoginSuccessTask.Task;
        }

        private async void LoginSimulatedSuccessHandler(object s, EventArgs e)
        {
            Log.Info("SimulatedLoginSuccess");
            UpdateDelayTask(true);
            lock (_updateSilentLoginTaskLock)
            {
                // A duplicate success event inside the 2-second window would otherwise make
                // SetResult throw on an already completed source.
                if (_simulateLoginSuccessTask.Task.IsCompleted)
                {
                    Log.Info("SimulateLoginSuccess task is already completed");
                    return;
                }

                _simulateLoginSuccessTask.SetResult(true);
            }
            
            //Some cases the LoginSimulated could be sent even when the session was not properly launched.
            //wait for some time until we schedule the new task so we don't swap every time we fail to login and we receive the event.
            await Task.Delay(2000);
            
            // Until this replacement runs, any StartSimulateLogin call sees the completed task and
            // returns at once.
            _simulateLoginSuccessTask = new TaskCompletionSource<bool>();
        }

        private void LoginSimulatedFailHandler(object s, EventArgs e)
        {
            UpdateDelayTask(false);
            Log.Info($"SimulatedLoginFailed delay={_tasksDelay[_taskDelayIndex]}");
            // Fire-and-forget: after the current backoff delay, the stored action is scheduled
            // again.
            Task.Delay(_tasksDelay[_taskDelayIndex]).ContinueWith(timerTask => HandleLoginTimerCallback(timerTask));
        }


        private void UpdateDelayTask(bool success)
        {
            if (success)
            {
                _taskDelayIndex = 0;
                return;
            }

            // For example, an index of 3 becomes 4 and is clamped back to 3, which keeps the delay
            // at 60 minutes.
            _taskDelayIndex++;
            if (_taskDelayIndex > _tasksDelay.Length - 1)
            {
                _taskDelayIndex = _tasksDelay.Length - 1;
            }
        }
        private void HandleLoginTimerCallback(Task timerTask)
        {
            // Reuses the action stored by the first StartSimulateLogin call, so it depends on
            // StartSimulateLogin having run before any failure event arrives.
            Task waitTask = _globaLoginSilentTaskWait.Run(_action, _tasksDelay[_taskDelayIndex]);
        }
    }
}
