/*
 * Contract for following a batch of action executions: it is told of the requests before they are
 * composed, exposes a task that completes with the resulting entries, and gives a maximum timeout
 * after which open tasks can be closed.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public interface IActionExecutionHandler
    {
        void OnBeforeCompose(IEnumerable<ExecuteActionRequest> actions);

        Task<ActionRequestEntry[]> WhenCompleted();

        TimeSpan GetMaxTimeout();

        void CloseTasksOnTimeout();

    }
}
