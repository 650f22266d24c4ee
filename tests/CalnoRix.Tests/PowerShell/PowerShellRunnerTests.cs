using System;
using System.Threading;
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
            public event EventHandler<AbortedArgs> ActionAborted;
            public void Abort(string actionId) { }
            // What the host's abort callback raises on the runner's side.
            public void AbortedByHost(string actionId) => ActionAborted?.Invoke(this, new AbortedArgs(actionId));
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

        [Fact]
        public async Task RunAction_AbortedByTheHostWhileTheScriptRunsSendsAborted()
        {
            var started = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            vCenter.VsanPSProviderTests.ScriptHost(script => { started.Set(); release.Wait(TimeSpan.FromSeconds(30)); return new object[] { "late" }; });
            var service = new ActionService { Script = "Start-Sleep 600" };
            try
            {
                var client = new PSRunnerClient(service, new PowerShellRunnerAllOutput());
                client.Init("runner");
                var run = client.RunAction("3");
                Assert.True(started.Wait(TimeSpan.FromSeconds(30)));
                service.AbortedByHost("3");
                await client.UpdateResult("3", await run);
            }
            finally
            {
                release.Set();
                vCenter.VsanPSProviderTests.ScriptHost(null);
            }

            Assert.Equal((ExecutionStatus.Aborted, null), (service.Result.Status, service.Result.Output));
        }
    }
}
