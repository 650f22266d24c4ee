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
}
