// Stands in for System.Management.Automation's PowerShell class, the hosting side: it runs one
// cmdlet that a module brought in, found by its Verb-Noun name, with named parameters, and gives
// back what the cmdlet wrote. There is no script language: a script is handed to the ScriptHost
// the process sets; without one, a script of one cmdlet of the session with named parameters
// runs that cmdlet, and any other ends in an error that says so.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace System.Management.Automation
{
    public sealed class PowerShell : IDisposable
    {
        private readonly InitialSessionState _sessionState;
        private readonly List<KeyValuePair<string, object>> _parameters = new List<KeyValuePair<string, object>>();
        private string _command;
        private Type _cmdletType;

        private PowerShell(InitialSessionState initialSessionState)
        {
            _sessionState = initialSessionState;
        }

        public static PowerShell Create() => new PowerShell(InitialSessionState.CreateDefault());

        public static PowerShell Create(InitialSessionState initialSessionState) => new PowerShell(initialSessionState);

        public PSDataStreams Streams { get; } = new PSDataStreams();

        /// <summary>
        /// Runs a script's text and gives its output; null (no script engine) by default.
        /// </summary>
        public static Func<string, IEnumerable> ScriptHost { get; set; }

        public PSCommand Commands { get; } = new PSCommand();

        public RunspacePool RunspacePool { get; set; }

        public Runspace Runspace { get; set; }

        public bool HadErrors { get; private set; }

        public PSInvocationStateInfo InvocationStateInfo { get; private set; } = new PSInvocationStateInfo(PSInvocationState.NotStarted, null);

        public PowerShell AddScript(string script)
        {
            Commands.AddScript(script);
            return this;
        }

        public PowerShell AddCommand(string cmdlet)
        {
            if (_command != null)
            {
                throw new NotSupportedException("This host runs one command at a time.");
            }
            _command = cmdlet;
            return this;
        }

        public PowerShell AddCommand(CommandInfo commandInfo)
        {
            AddCommand(commandInfo.Name);
            _cmdletType = (commandInfo as CmdletInfo)?.ImplementingType;
            return this;
        }

        public PowerShell AddParameter(string parameterName, object value)
        {
            _parameters.Add(new KeyValuePair<string, object>(parameterName, value));
            return this;
        }

        public PowerShell AddParameters(IDictionary parameters)
        {
            foreach (DictionaryEntry parameter in parameters)
            {
                AddParameter((string)parameter.Key, parameter.Value);
            }
            return this;
        }

        /// <summary>
        /// Gives an argument by position. A cmdlet here binds by name only and refuses it; a script
        /// of the script host, as with named parameters, does not see it.
        /// </summary>
        public PowerShell AddArgument(object value) => AddParameter(null, value);

        /// <summary>
        /// Gives a switch parameter.
        /// </summary>
        public PowerShell AddParameter(string parameterName) => AddParameter(parameterName, SwitchParameter.Present);

        /// <summary>
        /// Binds the parameters, runs BeginProcessing, ProcessRecord and EndProcessing, and returns
        /// the objects written. A terminating error, a refused parameter or an exception from the
        /// cmdlet is thrown as a RuntimeException carrying its error record.
        /// </summary>
        public Collection<PSObject> Invoke()
        {
            if (Commands.Script != null)
            {
                return RunScript(Commands.Script);
            }
            var cmdletType = _cmdletType;
            if (cmdletType == null && (_command == null || !Session.Cmdlets.TryGetValue(_command, out cmdletType)))
            {
                throw new RuntimeException(
                    $"The term '{_command}' is not recognized as the name of a cmdlet, function, script file, or operable program.");
            }
            return RunCmdlet(cmdletType);
        }

        /// <summary>
        /// Cmdlets here take no pipeline input: a command given input is refused.
        /// </summary>
        public Collection<PSObject> Invoke(IEnumerable input)
        {
            if (input != null && input.Cast<object>().Any())
            {
                throw new NotSupportedException("This host passes no pipeline input to a command.");
            }
            return Invoke();
        }

        public IAsyncResult BeginInvoke() => BeginInvoke<PSObject, PSObject>(null, new PSDataCollection<PSObject>());

        /// <summary>
        /// Runs Invoke on another thread, adding each object written to the output as it comes.
        /// An exception thrown by the command fails the invocation and is thrown by EndInvoke.
        /// </summary>
        public IAsyncResult BeginInvoke<TInput, TOutput>(PSDataCollection<TInput> input, PSDataCollection<TOutput> output)
        {
            InvocationStateInfo = new PSInvocationStateInfo(PSInvocationState.Running, null);
            return Task.Run(() =>
            {
                try
                {
                    foreach (var item in Invoke(input))
                    {
                        output.Add((TOutput)(object)item);
                    }
                    InvocationStateInfo = new PSInvocationStateInfo(PSInvocationState.Completed, null);
                }
                catch (Exception e)
                {
                    InvocationStateInfo = new PSInvocationStateInfo(PSInvocationState.Failed, e);
                    throw;
                }
                return output as PSDataCollection<PSObject>;
            });
        }

        public PSDataCollection<PSObject> EndInvoke(IAsyncResult asyncResult)
        {
            var task = (Task<PSDataCollection<PSObject>>)asyncResult;
            try
            {
                return task.Result;
            }
            catch (AggregateException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// A command run in a runspace pool or a runspace finds its commands.
        /// </summary>
        private InitialSessionState Session => RunspacePool?.InitialSessionState ?? Runspace?.InitialSessionState ?? _sessionState;

        private Collection<PSObject> RunCmdlet(Type cmdletType)
        {
            var cmdlet = (Cmdlet)Activator.CreateInstance(cmdletType);
            var processor = new CommandProcessor(Streams, new ConsoleHost());
            cmdlet.Processor = processor;
            try
            {
                ParameterBinder.Bind(cmdlet, _parameters);
                cmdlet.RunSteps();
            }
            catch (RuntimeException)
            {
                HadErrors = true;
                throw;
            }
            catch (Exception e)
            {
                HadErrors = true;
                var errorRecord = new ErrorRecord(e, e.GetType().Name + "," + cmdletType.FullName, ErrorCategory.NotSpecified, null);
                throw new RuntimeException(e.Message, e, errorRecord);
            }
            finally
            {
                HadErrors |= Streams.Error.Count > 0;
            }

            return new Collection<PSObject>(processor.Output.Select(PSObject.AsPSObject).ToList());
        }

        /// <summary>
        /// A script's error is written to the error stream, as a script's own errors are.
        /// </summary>
        private Collection<PSObject> RunScript(string script)
        {
            if (ScriptHost == null && CommandLine.TryParse(script, out var command, out var parameters)
                && Session.Cmdlets.TryGetValue(command, out var cmdletType))
            {
                _parameters.AddRange(parameters);
                return RunCmdlet(cmdletType);
            }
            try
            {
                if (ScriptHost == null)
                {
                    throw new NotSupportedException("This host has no script engine to run a script.");
                }
                return new Collection<PSObject>(ScriptHost(script).Cast<object>().Select(PSObject.AsPSObject).ToList());
            }
            catch (Exception e)
            {
                Streams.Error.Add(new ErrorRecord(e, e.GetType().Name, ErrorCategory.NotSpecified, script));
                HadErrors = true;
                return new Collection<PSObject>();
            }
        }

        public void Stop()
        {
        }

        public void Dispose()
        {
        }
    }

    public enum PSInvocationState
    {
        NotStarted = 0,
        Running = 1,
        Stopping = 2,
        Stopped = 3,
        Completed = 4,
        Failed = 5,
        Disconnected = 6,
    }

    public sealed class PSInvocationStateInfo
    {
        internal PSInvocationStateInfo(PSInvocationState state, Exception reason)
        {
            State = state;
            Reason = reason;
        }

        public PSInvocationState State { get; }

        public Exception Reason { get; }
    }
}
