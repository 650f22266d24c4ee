using CalnoRix.General;
using ZalriVio.PowerShell.Runner;

namespace libAppExecute.Startup
{
    /// <summary>
    /// Runs one script-based action and ends the start-up when the program is started as the
    /// PowerShell runner: /PsRunner:pipeName /ActionId:id. The result goes back over the same pipe.
    /// </summary>
    public class PsRunnerHandler : IStartupHandler
    {
        public const string PsRunnerSwitch = "PsRunner";
        public const string ActionIdSwitch = "ActionId";

        private sxCommandLineArgs m_Args;

        public bool IsFinishStartup
        {
            get { return true; }
        }

        public bool ShouldHandle(string[] args)
        {
            m_Args = new sxCommandLineArgs(args);
            return !string.IsNullOrEmpty(m_Args[PsRunnerSwitch]) && !string.IsNullOrEmpty(m_Args[ActionIdSwitch]);
        }

        public void HandleStartup(string[] args)
        {
            string actionId = m_Args[ActionIdSwitch];

            PSRunnerClient client = PSRunnerClient.CreateClient();
            client.Init(m_Args[PsRunnerSwitch]);
            ExecutionResult result = client.RunAction(actionId).GetAwaiter().GetResult();
            client.UpdateResult(actionId, result).GetAwaiter().GetResult();
        }
    }
}
