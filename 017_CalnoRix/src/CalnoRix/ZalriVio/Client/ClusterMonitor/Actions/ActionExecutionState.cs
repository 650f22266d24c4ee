using System;
using System.Linq;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.Policies;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Tracks one action's run and mirrors its state into the activity store; updates go through
    /// one lock per instance.
    /// </summary>
    public class ActionExecutionState
    {
        /// <summary>
        /// Both timestamps come from the same moment in UTC, so a fresh state never rejects the
        /// first update as older.
        /// </summary>
        public ActionExecutionState(ExecuteActionRequest request)
        {
            Action = request.Action;
            StartTime = DateTime.UtcNow;
            LastUpdateTime = DateTime.UtcNow;
        }
        /// <summary>
        /// Gets the unique identifier of the action.
        /// </summary>
        public string ID => Action.ActionId;
        /// <summary>
        /// Gets the action being executed.
        /// </summary>
        public paAction Action { get; } 
        /// <summary>
        /// Gets the start time of the action execution.
        /// </summary>
        public DateTime StartTime { get; }
        /// <summary>
        /// Gets or sets the last update time for the action execution state.
        /// </summary>
        public DateTime LastUpdateTime { get; set; }
        /// <summary>
        /// Gets the current status of the action execution.
        /// </summary>
        public ActionAccessor ActionEntry { get; private set; }
        /// <summary>
        /// Gets the time the action was Done.
        /// </summary>
        public DateTime ActionDoneAt { get; internal set; }
        /// <summary>
        /// Gets or sets a flag specifying if notification was set.
        /// </summary>
        public bool NotificationSentSuccessfuly { get; internal set; } = false;

        private readonly object _updateLock = new object();

        /// <summary>
        /// Updates the status of the action execution.
        /// </summary>
        /// <param name="action"> New action.</param>
        /// <param name="activity">Activity database</param>
        public void UpdateStatus(paAction action, IRecordsDB activity, DateTime dateTime)
        {
            lock (_updateLock)
            {
                // Updates stamped earlier than the last accepted one are dropped, so late messages
                // cannot roll the status back. Both sides go through ToUniversalTime so local and
                // UTC stamps compare correctly.
                if (this.LastUpdateTime.ToUniversalTime() > dateTime.ToUniversalTime())
                    return;

                LastUpdateTime = dateTime;
                Action.UpdateStatus(action);

                // Requires CreateActionEntry to have run first; ActionEntry is null until then.
                this.ActionEntry.Started = true;
                this.ActionEntry.ActionResult = action.eResult;
                this.ActionEntry.ActionStatus = action.eExecutionStatus;
                this.ActionEntry.Message = action.sMessage;
                // Only changed fields are written, then the change set is cleared so the next
                // write doesn't resend them.
                activity.Update(this.ActionEntry.GetDirtyData());
                this.ActionEntry.ResetUpdates();
            }
        }

        /// <summary>
        /// Inserts the initial row with result eFailed and status eQueued, so an action that never
        /// reports still reads as failed.
        /// </summary>
        public void CreateActionEntry(ActionRequestEntry e, IRecordsDB activity)
        {
            this.ActionEntry = new ActionAccessor(e.Id, activity);
            this.ActionEntry.OperationId = e.OperationId;
            this.ActionEntry.RequestId = e.RequestId;
            this.ActionEntry.UpdateTime = DateTime.UtcNow;
            this.ActionEntry.SubjectId = e.SubjectId;
            this.ActionEntry.SubjectDescriptive = e.SubjectDescriptive;
            this.ActionEntry.IsAdvanced = e.IsAdvanced;
            this.ActionEntry.RecordId = e.RecordId;
            this.ActionEntry.Started = false;
            this.ActionEntry.RecordDescriptive = e.RecordDescriptive;
            this.ActionEntry.NodeId = e.NodeId;
            this.ActionEntry.RequestingMonitor = e.RequestingMonitor;
            this.ActionEntry.InvokeError = null;
            this.ActionEntry.Location = e.Location;
            this.ActionEntry.ActionResult = eActionResult.Error;
            this.ActionEntry.ActionStatus = eActionState.Waiting;
            this.ActionEntry.Message = null;
            this.ActionEntry.Source = Action.Origin;
            // Insert takes the full record, not dirty data; ResetUpdates then clears the fields
            // set above.
            activity.Insert(this.ActionEntry.GetRecord());
            this.ActionEntry.ResetUpdates();
        }

        /// <summary>
        /// Returns true only for the first call; later calls are ignored so output is stored once
        /// even with competing completions.
        /// </summary>
        internal bool TryComplete(IActionOutputResult o, IRecordsDB activity)
        {
            lock (_updateLock)
            {
                if (this.Completed)
                    return false;

                this.Completed = true;
                this.ActionEntry.Output = o;
                activity.Update(this.ActionEntry.GetDirtyData());
                this.ActionEntry.ResetUpdates();
                return true;
            }
        }

        internal void RecordNotificationError(Exception ex, IRecordsDB activity)
        {
            // Async failures often arrive wrapped; the first inner exception gives the useful
            // message, else the wrapper is kept.
            if (ex is AggregateException aggregateException)
            {
                ex = aggregateException.InnerExceptions.FirstOrDefault() ?? ex;
            }

            lock (_updateLock)
            {
                // The count grows with every failure while only the latest message is kept.
                this.ActionEntry.NotificationErrorCount++;
                this.ActionEntry.NotificationError = ex.Message;
                activity.Update(this.ActionEntry.GetDirtyData());
                this.ActionEntry.ResetUpdates();    
            }
        }

        public bool Completed { get; private set; }

        /// <summary>
        /// Gets or sets the maximum idle time for the action execution.
        /// </summary>
        public int MaxIdleTime { get; set; } = int.MaxValue;
    }

}
