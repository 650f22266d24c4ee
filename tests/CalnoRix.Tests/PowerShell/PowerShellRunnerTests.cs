using System;
using System.Threading.Tasks;
using Xunit;
using ZalriVio.PowerShell.Runner;

namespace CalnoRix.Tests.PowerShell
{
    // The script runner the program starts as /PsRunner: the action's script is handed to the
    // ScriptHost the PowerShell stand-in gives scripts to (shared with the vSAN tests, hence their collection).
    [Collection("Machine registry")]
    public class PowerShellRunnerTests
    {
        private sealed class ActionService : IActionService
        {
            public ExecutionResult Result;
            public string Script = "Get-Date";
            public void Connect(string url) { }
            public Task<ExecutionParams> GetActionExecutionParamsAsync(string actionId) => Task.FromResult(new ExecutionParams { ScriptBody = Script });
            public Task SetExecutionResultAsync(string actionId, ExecutionResult result) { Result = result; return Task.CompletedTask; }
            public event EventHandler<AbortedArgs> ActionAborted { add { } remove { } }
            public void Abort(string actionId) { }
        }

        [Fact]
        public async Task RunAction_RunsTheScriptAndSendsItsOutput()
        {
            vCenter.VsanPSProviderTests.ScriptHost(script => new object[] { script + " ran" });
            var service = new ActionService();
            try
            {
                var client = new PSRunnerClient(service, new PowerShellRunnerAllOutput());
                client.Init("runner");
                await client.UpdateResult("1", await client.RunAction("1"));
            }
            finally
            {
                vCenter.VsanPSProviderTests.ScriptHost(null);
            }

            Assert.Equal((ExecutionStatus.Success, "Get-Date ran"), (service.Result.Status, service.Result.Output));
        }

        [Fact]
        public async Task RunAction_WithNoScriptSendsTheReasonAsItsError()
        {
            var service = new ActionService { Script = "" };
            var client = new PSRunnerClient(service, new PowerShellRunnerAllOutput());
            client.Init("runner");
            await client.UpdateResult("2", await client.RunAction("2"));

            Assert.Equal((ExecutionStatus.Error, "Script cannot be empty."), (service.Result.Status, service.Result.Error));
        }
    }
}
