/*
 * Maps action ids to ActionArgs in a thread-safe dictionary. An operation is registered under the
 * id of each inner action of every ASyncProcedure in its Actions, and all of those ids share the
 * same args. Null args are ignored. A duplicate id keeps the args it was first added with.
 */
using System.Collections.Concurrent;
using ZalriVio.ClusterMonitor;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    /// <summary>
    /// Keeps the action arguments of running remote actions by action id.
    /// </summary>
    public class RemoteActionRegistrator
    {
        private ConcurrentDictionary<string, ActionArgs> _remoteActionRelation;

        public RemoteActionRegistrator()
        {
            _remoteActionRelation = new ConcurrentDictionary<string, ActionArgs>();
        }

        public void AddOperation(Operation oOperation, ActionArgs currentArgs)
        {
            if (currentArgs == null)
            {
                return;
            }

            foreach (var action in oOperation.Actions)
            {
                // Throws InvalidCastException if an action in the operation is not an
                // ASyncProcedure.
                var procedure = (ASyncProcedure) action;
                foreach (var innerAction in procedure.Actions)
                {
                    // TryAdd leaves an existing entry untouched, so an id registered earlier keeps
                    // its earlier args.
                    bool result = _remoteActionRelation.TryAdd(innerAction.ActionId, currentArgs);
                }
            }
        }

        public void AddOperation(paAction action, ActionArgs currentArgs)
        {
            if (currentArgs == null)
            {
                return;
            }
            _remoteActionRelation.TryAdd(action.ActionId, currentArgs);
        }

        public ActionArgs RemoveAction(string actionID)
        {
            ActionArgs value;
            bool result = _remoteActionRelation.TryRemove(actionID, out value);
            // Value is null when the id was never added or has already been removed.
            return value;
        }

        public ActionArgs RemoveOperation(Operation oOperation)
        {
            ActionArgs result = null;
            foreach (var action in oOperation.Actions)
            {
                var procedure = (ASyncProcedure) action;
                foreach (var innerAction in procedure.Actions)
                {
                    // Only the last inner action's result is kept. For example, with ids a and b
                    // both mapped to X, if b was already removed, this returns null even though a
                    // gave X.
                    result = RemoveAction(innerAction.ActionId);
                }
            }

            return result;
        }
    }
}
