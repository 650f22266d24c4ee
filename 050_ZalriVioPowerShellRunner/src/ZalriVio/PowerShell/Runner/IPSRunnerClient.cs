using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// Runs an action that the execution host hands out by id, and reports its result.
    /// </summary>
    public interface IPSRunnerClient
    {
        void Init(string url);

        Task<ExecutionResult> RunAction(string actionId);

        Task UpdateResult(string actionId, ExecutionResult result);
    }
}
