using System;
using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// The runner's side of the pipe to the execution host: it fetches what to run, sends the
    /// result back and hears when the host aborts the action.
    /// </summary>
    public interface IActionService
    {
        void Connect(string url);

        Task<ExecutionParams> GetActionExecutionParamsAsync(string actionId);

        Task SetExecutionResultAsync(string actionId, ExecutionResult result);

        event EventHandler<AbortedArgs> ActionAborted;

        void Abort(string actionId);
    }
}
