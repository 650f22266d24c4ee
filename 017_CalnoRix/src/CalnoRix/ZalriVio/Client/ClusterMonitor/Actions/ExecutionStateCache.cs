/*
 * Keeps an in-memory, lock-guarded table of action execution states keyed by ID. CreateIfNotExist
 * adds a state for a new request, and GetActionState looks one up. DoRetention is the sweep that
 * hands finished, notified states to a delete callback before dropping them, and passes idle
 * unfinished states to an abort callback; both callbacks run outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Instructions.Common.Models;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class ExecutionStateCache : IExecutionStateCache
    {
        /// <summary>
        /// Minutes a completed, notified state is kept after ActionDoneAt: a state done 11 minutes
        /// ago is purged, one done exactly 10 minutes ago is not.
        /// </summary>
        private const int RETENTION_TIME_LIMIT_MINUTES = 10;
        private Dictionary<string, ActionExecutionState> _executeActionStates = new Dictionary<string, ActionExecutionState>();
        public ExecutionStateCache() { }
        public void DoRetention(Action<IEnumerable<ActionExecutionState>> DeleteActions, Action<IEnumerable<ActionExecutionState>> AbortActions)
        {
            List<ActionExecutionState> toDelete = new List<ActionExecutionState>();
            List<ActionExecutionState> toAbort = new List<ActionExecutionState>();
            lock (_executeActionStates)
            {
                // Each state goes to at most one list, since abortion is only checked when the
                // state was not picked for deletion; a completed state whose notification has not
                // succeeded lands in neither and stays.
                _executeActionStates.Values.ForEach(s => { if (!EvaluateForRetention(s, toDelete)) EvaluateForAbortion(s, toAbort); });
            }
            if (toDelete.Any())
            {
                // The callback runs before removal, so the states remain in the cache until it
                // returns, and if it throws they are not removed.
                DeleteActions(toDelete);
                lock (_executeActionStates)
                {
                    toDelete.ForEach(s => _executeActionStates.Remove(s.ID));
                }
            }
            // Called even when the list is empty; aborted states are not removed from the cache
            // here.
            AbortActions(toAbort);
        }

        private void EvaluateForAbortion(ActionExecutionState state, List<ActionExecutionState> toAbort)
        {
            if (!state.Completed)
            {
                var currentTime = DateTime.UtcNow;

                // MaxIdleTime is read as minutes and compared with the time since the last update.
                if(currentTime.Subtract(state.LastUpdateTime).TotalMinutes > state.MaxIdleTime)
                {
                    toAbort.Add(state);                    
                }
            }
        }

        private bool EvaluateForRetention(ActionExecutionState state, List<ActionExecutionState> toDelete)
        {
            if (state.Completed)
            {
                if (state.NotificationSentSuccessfuly)
                {
                    var currentTime = DateTime.UtcNow;
                    if (currentTime.Subtract(state.ActionDoneAt).TotalMinutes > RETENTION_TIME_LIMIT_MINUTES)
                    {
                        toDelete.Add(state);
                        return true;
                    }
                }
            }
            return false;
        }

        public ActionExecutionState CreateIfNotExist(ExecuteActionRequest request)
        {
            lock (_executeActionStates)
            {                
                if (_executeActionStates.ContainsKey(request.Action.ActionId))
                {
                    // Returns null rather than the existing state, which lets callers tell a
                    // repeated request apart.
                    return null;
                }
                else
                {
                    var actionState = new ActionExecutionState(request);                    
                    _executeActionStates[actionState.ID] = actionState;
                    return actionState;
                }
            }
        }
        public ActionExecutionState GetActionState(string id)
        {
            ActionExecutionState res;            
            lock (_executeActionStates)
            {
                // Leaves res null when the ID is unknown.
                _executeActionStates.TryGetValue(id, out res);
            }
            return res;
        }
    }
}
