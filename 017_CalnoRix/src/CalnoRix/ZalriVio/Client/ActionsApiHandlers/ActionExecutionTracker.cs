/*
 * Tracks a batch of action requests until each one finishes or is cancelled. OnBeforeCompose hands
 * every request entry to the notification provider, which returns a track item holding a
 * completion source. It then signals ActionExecutionTrackerTask with this tracker. GetMaxTimeout
 * gives the longest entry timeout, WhenCompleted waits for every item, and CloseTasksOnTimeout
 * cancels those still pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class ActionExecutionTrackItem
    {
        public ActionExecutionTrackItem(ActionRequestEntry entry)
        {
            Id = entry.Id;
            Entry = entry;
            TaskSource = new TaskCompletionSource<ActionRequestEntry>();
        }

        public string Id { get; set; }

        public ActionRequestEntry Entry { get; set; }

        public TaskCompletionSource<ActionRequestEntry> TaskSource { get; set; }

        public void Complete(ActionRequestEntry entry)
        {
            Entry = entry;
            // TrySetResult succeeds only once, so a later Complete still replaces Entry but leaves
            // the task's first result unchanged.
            var c = TaskSource.TrySetResult(entry);
        }
    }

    public class ActionExecutionTracker : IActionExecutionHandler
    {
        public ActionExecutionTracker(IClusterNotificationProvider notificationProvider)
        {
            this.notificationProvider = notificationProvider;
            ActionExecutionTrackerTask = new TaskCompletionSource<ActionExecutionTracker>();
        }

        public IClusterNotificationProvider notificationProvider { get; set; }
        public ActionExecutionTrackItem[] trackItems;
        public TaskCompletionSource<ActionExecutionTracker> ActionExecutionTrackerTask { get; set; }

        public void OnBeforeCompose(IEnumerable<ExecuteActionRequest> actions)
        {
            var list = actions.ToArray();
            // With no actions, trackItems stays unset and ActionExecutionTrackerTask is never
            // signalled.
            if (list == null || !list.Any())
            {
                return;
            }

            trackItems = list.Select(x => notificationProvider.StartTracking(x.Entry)).ToArray();
            ActionExecutionTrackerTask.TrySetResult(this);
        }

        public TimeSpan GetMaxTimeout()
        {
            // Starting from zero means negative timeouts yield zero; for example, timeouts of 5s
            // and 30s give 30s.
            var max = TimeSpan.Zero;

            foreach (var trackItem in trackItems)
            {
                var t = trackItem.Entry.Timeout;
                if (t > max)
                {
                    max = t;
                }
            }

            return max;
        }

        public Task<ActionRequestEntry[]> WhenCompleted()
        {
            // Results come back in trackItems order, and if any item is cancelled the combined
            // task ends cancelled.
            return Task.WhenAll(trackItems?.Select(x => x.TaskSource.Task).ToArray());
        }

        public void CloseTasksOnTimeout()
        {
            if (trackItems == null) return;
            foreach (var trackItem in trackItems)
            {
                // TrySetCanceled leaves already completed items untouched and cancels only the
                // pending ones.
                var c = trackItem.TaskSource.TrySetCanceled();
            }
        }
    }
}
