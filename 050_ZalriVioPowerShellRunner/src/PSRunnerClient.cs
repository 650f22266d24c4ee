namespace ZalriVio.PowerShell.Runner
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Run PowerShell Action
    /// </summary>
    public class PSRunnerClient : IPSRunnerClient
    {
        private IActionService actionService;
        private IPowerShellRunner runner;

        /// <summary>
        /// Create PSRunnerClient with specific configuration
        /// </summary>
        /// <param name="actionService">Action Service client</param>
        /// <param name="runner">PowerShell Runner</param>
        public PSRunnerClient(IActionService actionService, IPowerShellRunner runner)
        {
            if (actionService == null)
            {
                throw new ArgumentNullException(nameof(actionService));
            }

            if (runner == null)
            {
                throw new ArgumentNullException(nameof(runner));
            }

            this.actionService = actionService;
            // An abort pushed by the action service is forwarded straight to the runner; the
            // runner's return value is not used.
            this.actionService.ActionAborted += OnActionAbortedEven;
            this.runner = runner;
        }

        public static PSRunnerClient CreateClient()
        {
            // Default wiring: the service client paired with the runner that collects all output
            // as text.
            return new PSRunnerClient(new ActionService(), new PowerShellRunnerAllOutput());
        }

        /// <summary>
        /// Aborted event handler to abort the runner
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Argument</param>
        private void OnActionAbortedEven(object sender, AbortedArgs e)
        {
            var abortres = this.runner.Abort();
        }

        /// <summary>
        /// Init SVC client
        /// </summary>
        /// <param name="url">Url to interperprocess SVC service</param>
        public void Init(string url)
        {
            // RunAction and UpdateResult both go through this service client, which connects here.
            this.actionService.Connect(url);
        }

        /// <summary>
        /// Run Action
        /// </summary>
        /// <param name="actionId">Action id</param>
        /// <returns>state associated with the execution</returns>
        public async Task<ExecutionResult> RunAction(string actionId)
        {
            // Parameters are fetched by id before the script starts. Any exception from either
            // await propagates to the caller.
            var actionParameters = await this.actionService.GetActionExecutionParamsAsync(actionId);

            var actionExecutionResult = await this.runner.RunScriptAsync(actionParameters);
            return actionExecutionResult;
        }

        /// <summary>
        /// Write result of execution
        /// </summary>
        /// <param name="actionId">Action id</param>
        /// <param name="result">Result of execution</param>
        /// <returns>Task</returns>
        public async Task UpdateResult(string actionId, ExecutionResult result)
        {
            // This sends the result to the service under the same action id that RunAction used.
            await this.actionService.SetExecutionResultAsync(actionId, result);
        }

    }
}
