using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// The states of the actions this node runs, by action id, with their retention.
    /// </summary>
    public interface IExecutionStateCache
    {
        void DoRetention(Action<IEnumerable<ActionExecutionState>> DeleteActions, Action<IEnumerable<ActionExecutionState>> AbortActions);

        ActionExecutionState CreateIfNotExist(ExecuteActionRequest request);

        ActionExecutionState GetActionState(string id);
    }
}
