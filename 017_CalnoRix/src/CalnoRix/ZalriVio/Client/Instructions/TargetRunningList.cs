/*
 * Tracks the actions currently running, grouped by target agent name, and records when each was
 * added so that overdue ones can be found. Three case-insensitive dictionaries are kept in step
 * under one lock: target to its actions, action ID to target, and action ID to UTC start time. Add
 * fills all three and Delete clears all three, and each adjusts TotalCount. The timeout scans only
 * read the dictionaries and tag overdue actions with their start time. Query methods return copies
 * or counts, so callers never hold the lock.
 */
using log4net;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    /// <summary>
    /// Wrapper for a collection of targets running actions
    /// </summary>
    public class TargetRunningList : ITargetRunningList
    {
        #region Infrastructure

        /// <summary>
        /// Maps a target name to its running actions; Delete removes a target once its last action
        /// is gone, so no empty lists remain.
        /// </summary>
        private readonly Dictionary<string, List<paAction>> _mainList;
        /// <summary>
        /// Reverse index from ActionId to target name, which lets Delete find the right list
        /// without scanning every target.
        /// </summary>
        private readonly Dictionary<string, string> _actionIdList;
        /// <summary>
        /// Maps ActionId to the UTC time Add was called; this is the start of the timeout window.
        /// </summary>
        private readonly Dictionary<string, DateTime> _actionStartTimeList;
        private readonly object _lock;

        private static readonly ILog logger = LogManager.GetLogger("ActionsLogger");

        #endregion

        /// <summary>
        /// Collection of targets running actions
        /// </summary>
        public TargetRunningList()
        {
            // All keys compare ignoring case, so target names or IDs that differ only in case
            // share one entry.
            _mainList = new Dictionary<string, List<paAction>>(StringComparer.InvariantCultureIgnoreCase);
            _actionIdList = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            _actionStartTimeList=new Dictionary<string, DateTime>(StringComparer.InvariantCultureIgnoreCase);
            _lock = new object();
            TotalCount = 0;
        }
        

        /// <summary>
        /// Adds to running list
        /// </summary>
        /// <param name="act"></param>
        public void Add(paAction act)
        {
            lock (_lock)
            {
                List<paAction> currList;
                // The first action for a target creates its list.
                if (!_mainList.TryGetValue(act.sTargetAgent, out currList))
                {
                    currList = new List<paAction>();
                    _mainList.Add(act.sTargetAgent, currList);
                }
                currList.Add(act);
                // Dictionary.Add throws ArgumentException if this ActionId is already tracked, and
                // ArgumentNullException for a null ID.
                _actionIdList.Add(act.ActionId, act.sTargetAgent);
                _actionStartTimeList.Add(act.ActionId, DateTime.UtcNow);
                TotalCount++;
            }
        }

        /// <summary>
        /// Deletes running actions
        /// </summary>
        /// <param name="actionId"></param>
        /// <returns></returns>
        public paAction Delete(string actionId)
        {
            lock (_lock)
            {
                string targetName;
                // An unknown ID returns null and changes nothing.
                if (_actionIdList.TryGetValue(actionId, out targetName))
                {
                    List<paAction> targetList;
                    if (_mainList.TryGetValue(targetName, out targetList))
                    {
                        // Compared without regard to case, as the maps above compare the same ID.
                        var act = targetList.Find(x => string.Equals(x.ActionId, actionId, StringComparison.InvariantCultureIgnoreCase));
                        if (act != null)
                        {
                            var retVal = targetList.Remove(act);
                            TotalCount--;
                            // Dropping the empty list keeps GetActionCount at 0 and stops the
                            // timeout scan from visiting targets with nothing running.
                            if (targetList.Count == 0)
                                _mainList.Remove(targetName);
                            _actionIdList.Remove(act.ActionId);
                            _actionStartTimeList.Remove(act.ActionId);
                        }
                        // Returns the removed action, or null when the ID maps to this target but
                        // is not in its list.
                        return act;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets action count
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetActionCount(string id)
        {
            lock (_lock)
            {
                List<paAction> targetList;
                // An unknown target gives 0.
                return _mainList.TryGetValue(id, out targetList) && targetList!=null ? targetList.Count : 0;
            }
        }

        /// <summary>
        /// Gets timed out actions
        /// </summary>
        /// <returns></returns>
        public List<paAction> DeleteTimeoutActions(string id)
        {
            var timedOutActions=new List<paAction>();
            try
            {
                List<paAction> targetList;
                var isFound = false;
                lock (_lock)
                {
                    // Only the lookup holds the lock; the list is walked after the lock is
                    // released.
                    isFound = _mainList.TryGetValue(id, out targetList);
                }
                if (isFound)
                {
                    foreach (var action in targetList)
                    {
                        DateTime startTime;
                        if (_actionStartTimeList.TryGetValue(action.ActionId, out startTime))
                        {
                            // The deadline is the start time plus the action's own Timeout plus a
                            // 5-second grace. For example, an action with a 30-second Timeout
                            // added at time T is reported once the clock passes T + 35 s.
                            var timeoutDateTime = startTime + action.Timeout + TimeSpan.FromSeconds(5);
                            if (DateTime.UtcNow > timeoutDateTime)
                            {
                                // Tags the action with its start time as a tick count; the
                                // returned actions stay in all three dictionaries, so removing
                                // them takes a separate Delete per ActionId.
                                action.PropertyBag.AddOrEdit(new ActionProperty()
                                {
                                    Name = "startTime",
                                    StringValue = startTime.Ticks.ToString(),
                                    TypeCode = 101
                                });
                                timedOutActions.Add(action);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception is logged, and the actions collected before it are still returned.
                logger.Error("Error in DeleteTimeoutActions", ex);
            }
            return timedOutActions;
        }

        /// <summary>
        /// Gets timed out actions of all targets
        /// </summary>
        /// <returns></returns>
        public List<paAction> DeleteTimeoutActions()
        {
            var timedOutActions = new List<paAction>();
            var allTargetIds = new List<string>();
            lock (_lock)
            {
                // The keys are copied under the lock, so the per-target scans, which lock on their
                // own, go through a fixed list.
                allTargetIds = _mainList.Keys.ToList();
            }
            foreach (var id in allTargetIds)
            {
                // A target deleted after the copy was made just yields no actions.
                timedOutActions.AddRange(DeleteTimeoutActions(id));
            }
            return timedOutActions;
        }
        /// <summary>
        /// Gets all running actions
        /// </summary>
        /// <returns></returns>
        public IEnumerable<paAction> GetAllRunningActions()
        {
            lock (_lock)
            {
                // ToList runs inside the lock and gives callers a snapshot list, but the actions
                // in it are the same instances still tracked here.
                return _mainList.Values.SelectMany(x => x).ToList();
            }
        }
        /// <summary>
        /// Total action count
        /// </summary>
        public int TotalCount { get; private set; }
    }
}
