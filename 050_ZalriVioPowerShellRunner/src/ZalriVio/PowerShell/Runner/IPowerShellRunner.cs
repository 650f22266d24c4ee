using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// Runs one action's script; Abort stops the run in progress.
    /// </summary>
    public interface IPowerShellRunner
    {
        Task<ExecutionResult> RunScriptAsync(ExecutionParams parameters);

        bool Abort();
    }
}
