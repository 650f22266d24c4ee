/*
 * Runs a PowerShell script in a runspace, optionally bound to a host from a streams data provider,
 * and turns the outcome into an ExecutionResult. RunScriptAsync checks the input and calls
 * PrepareExecution to add the script, its ordered arguments and an optional trigger variable. It
 * then opens the runspace and runs InvokePowerShell on a task, where InvokeExecution starts the
 * pipeline and HandleAbort waits for either completion or cancellation. HandleOutput joins the
 * output and error streams and maps any state other than Completed to an error result. One
 * PowerShell instance, runspace and cancellation source are kept for the object's lifetime, and
 * the runspace is closed after each run.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Runner
{

    public class PowerShellRunner : IPowerShellRunner, IDisposable
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so after Abort every later run with
        /// a script returns Aborted.
        /// </summary>
        private CancellationTokenSource _cancellationToken;
        protected System.Management.Automation.PowerShell powerShellInstance;
        private Runspace _runspace;
        protected static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Instructions.SBA");
        /// <summary>
        /// Stays null when the constructor gets a null provider; HandleOutput then has no exit code
        /// to read and treats it as 0.
        /// </summary>
        protected IStreamsDataProvider StreamsDataProvider;


        
        /// <summary>
        /// A null provider gives a runspace with the default host; otherwise the runspace uses the
        /// provider's host. The runspace is not opened here; RunScriptAsync opens it for each run.
        /// </summary>
        public PowerShellRunner(IStreamsDataProvider streamsDataProvider)
        {
            _cancellationToken = new CancellationTokenSource();
            if (streamsDataProvider == null)
            {
                this._runspace = RunspaceFactory.CreateRunspace(InitialSessionState.CreateDefault());
            }
            else
            {
                this.StreamsDataProvider = streamsDataProvider;
                this._runspace = RunspaceFactory.CreateRunspace(streamsDataProvider.GetHost(), InitialSessionState.CreateDefault());
            }
            powerShellInstance = System.Management.Automation.PowerShell.Create();
            powerShellInstance.Runspace = _runspace;
        }

        public async Task<ExecutionResult> RunScriptAsync(ExecutionParams parameters)
        {
            Task<ExecutionResult> resultTask;
            try
            {
                // A null or empty script returns an error result with exit code 5 before the
                // runspace is touched.
                if (parameters== null|| string.IsNullOrEmpty(parameters.ScriptBody))
                {
                    resultTask = Task.FromResult(HandleError(new ArgumentException("Script cannot be empty.")));

                    return await resultTask;
                }
                // The trigger variable goes into the runspace's InitialSessionState, which is
                // applied when the runspace opens, so preparation has to come before Open.
                PrepareExecution(parameters);

                // An Abort that arrived before this point returns Aborted without opening the
                // runspace.
                if (_cancellationToken.IsCancellationRequested)
                {
                    log.Info("Run script cancelled");
                    resultTask = Task.FromResult(new ExecutionResult { Status = ExecutionStatus.Aborted });
                    return await resultTask;

                }
                _runspace.Open();
                // If the token is already cancelled when the task would start, awaiting it throws
                // TaskCanceledException, which the catch below turns into an error result.
                resultTask = Task.Factory.StartNew(InvokePowerShell, _cancellationToken.Token);

                return await resultTask;
            }
            catch (Exception e)
            {
                log.Error("Error occurs during script execution", e);
                // When the inner exception is a CmdletProviderInvocationException, its HResult and
                // message are reported instead of the wrapper's.
                if (e.InnerException != null && e.InnerException is CmdletProviderInvocationException invocationException)
                {
                    return await Task.FromResult(HandleError(invocationException));
                }
                return await Task.FromResult(HandleError(e));
            }
            finally
            {

                // Close runs only for an opened runspace, so a failure before or during Open does
                // not try to close an unopened one.
                if (_runspace.RunspaceStateInfo.State == RunspaceState.Opened)
                {
                    _runspace.Close();
                }
            }
        }
        protected virtual bool InvokeExecution(out PSObject[] outputCollection)
        {
            var asyncResult = powerShellInstance.BeginInvoke();
            // When HandleAbort reports an abort, the pipeline has already been stopped and no
            // output is collected.
            if (HandleAbort(asyncResult))
            { 
                outputCollection = null;
                return false;
            }
            var data = powerShellInstance.EndInvoke(asyncResult);

            // A null result from EndInvoke leaves the output null, which GetScriptOutput turns
            // into an empty string.
            outputCollection = data?.ToArray();
            return true;
        }
        protected bool HandleAbort(IAsyncResult asyncResult)
        {
            // WaitAny returns 0 when the pipeline's handle is signalled first and 1 when
            // cancellation is signalled first. A cancellation flag, a result other than 0 or an
            // unfinished pipeline each count as an abort.
            var wait = WaitHandle.WaitAny(new WaitHandle[] { asyncResult.AsyncWaitHandle, _cancellationToken.Token.WaitHandle });
            if (_cancellationToken.IsCancellationRequested || (wait != 0 || !asyncResult.IsCompleted))
            {
                log.Info("Run script aborted");
                powerShellInstance.Stop();
                return true;

            }
            return false;
        }

        public bool Abort()
        {
            // The constructor always sets the source, so in practice Abort returns true.
            if (this._cancellationToken == null)
            {
                return false;
            }

            this._cancellationToken.Cancel(false);
            return true;
        }

        public void Dispose()
        {
            _cancellationToken?.Dispose();
            powerShellInstance?.Dispose();
            // No null check is needed because the constructor always assigns the runspace.
            _runspace.Dispose();
        }

        private ExecutionResult HandleOutput(PSObject[] outputCollection)
        {
            var output = GetScriptOutput(outputCollection);

            var errorRecord= GetErrorData(out var errorStr);
            // Only the Completed state counts as success. Non-terminating errors still give
            // Success, with the error text in Error and the last error record in ErrorMessage.
            var hasError = powerShellInstance.InvocationStateInfo.State != PSInvocationState.Completed;
            if (hasError)
            {
                log.Debug($"Script execution state is not completed state: {powerShellInstance.InvocationStateInfo.State} reason:{powerShellInstance.InvocationStateInfo.Reason?.ToString() ?? null} ");
                // The provider's exit code wins when it is nonzero. Otherwise the code is 1, or
                // the last error record's category as an int when that category is not the
                // default. For example, exit code 0 and a category with value 7 give errorCode 7.
                var errorCode = StreamsDataProvider?.ExitCode ?? 0;
                if (errorCode==0)
                {
                    errorCode = 1;
                    var category = errorRecord?.CategoryInfo?.Category;
                    if (category.HasValue && category.Value != default)
                    {
                        errorCode = (int) category.Value;
                    }
                }
                var exception = new Exception($"Execution was not completed . state : {powerShellInstance.InvocationStateInfo.State}", powerShellInstance.InvocationStateInfo.Reason);
                log.Debug($"error code {errorCode} error {errorStr}");
                // The exit code is 1 here, while failures that come from exceptions use 5.
                return HandleError(errorCode, exception, errorStr, output, 1);
            }

            return new ExecutionResult {ExitCode = 0, Output = output, Status = ExecutionStatus.Success, Error = errorStr, ErrorMessage = errorRecord?.ToString() };
        }

        /// <summary>
        /// All error records are joined with no separator. The last record is returned, or null
        /// when there is none.
        /// </summary>
        protected virtual ErrorRecord GetErrorData(out string s)
        {
            var builder = new StringBuilder();
            if (powerShellInstance.Streams?.Error!=null)
            {
                foreach (var error in powerShellInstance.Streams.Error)
                {
                    builder.Append(error.ToString());
                }
            }
            s = builder.ToString();
            return powerShellInstance.Streams?.Error?.LastOrDefault();
        }

        private string GetScriptOutput(PSObject[] outputCollection)
        {

            // Each object's BaseObject is joined with newlines, and a null item becomes an empty
            // line.
            return outputCollection == null ?
               string.Empty :
               string.Join(Environment.NewLine, outputCollection.Select(o => o?.BaseObject));
        }

        private ExecutionResult HandleError(Exception e)
        {

            // The exception's HResult becomes the error code, with empty output and exit code 5.
            return HandleError(e.HResult, e, e.Message, "", 5);
        }

        private ExecutionResult HandleError(int errorCode, Exception exception, string error, string output=null, int exitCode=5)
        {
            var errorResult = new ExecutionResult
            {
                ExitCode = exitCode,
                HasErrorCode = true,
                Error = error,
                ErrorCode = errorCode,
                ErrorMessage=exception?.ToString(),
                Output = output,
                Status = ExecutionStatus.Error
            }; 
            return errorResult;
        }

        private void PrepareExecution(ExecutionParams parameters)
        {
            // Commands are added to the shared instance, so they build on whatever it already
            // holds.
            var command = powerShellInstance.AddScript(parameters.ScriptBody);
            var directives = new List<(int position, Action action)>();

            AppendParamArguments(parameters, directives);

            AppendSharedCredentialsArguments(parameters, directives);

            // OrderBy is stable, so items with equal positions keep insertion order, with plain
            // arguments before credentials. For example, an argument at position 2 and a
            // credential at position 1 are added as the credential first, which matters for
            // unnamed arguments because they bind by order.
            foreach (var directive in directives.OrderBy(d => d.position))
                directive.action();

            if (parameters.TriggerParameters != null)
            {
                log.Info("Trigger parameter received");
                // Scripts see this value as the variable $CUTriggerObject.
                powerShellInstance.Runspace.InitialSessionState.Variables.Add(
                                                new SessionStateVariableEntry("CUTriggerObject", 
                                                parameters.TriggerParameters, "ZalriVio TriggerObject"));
                // The check avoids building the trigger description when Info logging is off.
                if (log.IsInfoEnabled)
                {
                    log.Info("Trigger parameter values " + GetTriggerDataString(parameters.TriggerParameters) + " added to session TriggerObject");
                }


            }
        }

        private void AppendParamArguments(ExecutionParams parameters, List<(int position, Action action)> directives)
        {
            if ((parameters.ArgumentParameters?.Length ?? 0) > 0)
            {
                log.Info($"{parameters.ArgumentParameters.Length} received");

                // Entries with a null Value are skipped whether or not they have a name.
                foreach (var parameter in parameters.ArgumentParameters.Where((p) => p.Value != null))
                {
                    // Adding is deferred into an action so that PrepareExecution can apply all
                    // directives in position order.
                    Action action = () =>
                                    {
                                        if (string.IsNullOrEmpty(parameter.Name))
                                        {
                                            powerShellInstance.AddArgument(parameter.Value);
                                        }
                                        else
                                        {
                                            powerShellInstance.AddParameter(parameter.Name, parameter.Value);
                                            log.Info($" parameter " + parameter.Name + " received");
                                        }
                                    };
                    directives.Add((parameter.Position, action));
                }
            }
        }

        private void AppendSharedCredentialsArguments(ExecutionParams parameters, List<(int position, Action action)> directives)
        {
            if ((parameters.SharedCredentialsArguments?.Length ?? 0) > 0)
            {
                log.Info($"Received {parameters.SharedCredentialsArguments.Length} shared credentials arguments");

                foreach (SharedCredentialsArgument p in parameters.SharedCredentialsArguments)
                {
                    // The credential object is built now, not inside the action. A null password
                    // makes ToCharArray throw, and RunScriptAsync turns that into an error result.
                    var fullUserCreds = new { UserName = p.Username, Domain = p.Domain, Password = GetSecureString(p.Password) };
                    Action action = () =>
                    {
                        // An empty ParameterName passes the object as a positional argument;
                        // otherwise it is bound by name.
                        if (string.IsNullOrEmpty(p.ParameterName))
                        {
                            log.Info("Adding shared credentials for user '" + fullUserCreds.UserName + "' as unnamed parameter");
                            powerShellInstance.AddArgument(fullUserCreds);
                        }
                        else
                        {
                            log.Info("Adding shared credentials for user '" + fullUserCreds.UserName + "' as named parameter " + p.ParameterName);
                            powerShellInstance.AddParameter(p.ParameterName, fullUserCreds);
                        }
                    };
                    directives.Add((p.Position, action));
                }
            }
        }

        private static SecureString GetSecureString(string userDataPassword)
        {
            var secureString = new SecureString();
            // Each character is appended one at a time, and the SecureString is returned without
            // being made read-only.
            foreach (System.Char c in userDataPassword.ToCharArray())
            {
                secureString.AppendChar(c);
            }
            return secureString;
        }

        private string GetTriggerDataString(TriggerParameters obj)
        {
            var builder = new StringBuilder();
            // The sections are appended without separators, so the Event, Session and Columns text
            // follows straight on.
            builder.Append($"trigger {obj.TriggerName} reported by: {obj.ReportedBy} at: {obj.UTCTimestamp}");
            if (obj.Event != null)
            {
                builder.Append("Event data source: " + obj.Event.EventSource + " type : " + obj.Event.EventType);
            }
            if (obj.Session != null)
            {
                builder.Append("Session data " + obj.Session.ValueBefore + " to " + obj.Session.ValueAfter);
            }
            if (obj.Columns != null)
            {
                builder.Append("Columns data " +
                    string.Join(Environment.NewLine, obj.Columns.Select(column => $" column {column.Column} severity {column.ColumnSeverityLevel} at {column.ColumnTimestamp} threshold {column.ColumnCrossedThreshold} from {column.ColumnValueBefore} to { column.ColumnValueAfter}").ToArray()));
            }
            return builder.ToString();
        }
        private ExecutionResult InvokePowerShell()
        {
            // This runs on the task started by RunScriptAsync. A false result means the run was
            // aborted, and an Aborted result with no output is returned.
            var isNotAborted = InvokeExecution(out var outputCollection);
            if (!isNotAborted)
            {
                return new ExecutionResult
                {
                    Status = ExecutionStatus.Aborted,
                };
            }

            return HandleOutput(outputCollection?.ToArray());
        }
    }
}
