// Stands in for the snap-in members of Windows PowerShell's InitialSessionState and Runspace
// (ImportPSSnapIn, RunspaceConfiguration.AddPSSnapIn): a registered snap-in's assembly is loaded
// into the session as a binary module, whose cmdlets the session then runs.
using System;
using System.Management.Automation;

namespace System.Management.Automation.Runspaces
{
    public static class InitialSessionStateSnapIns
    {
        /// <summary>
        /// Imports the snap-in registered under the name. An unregistered name throws
        /// PSArgumentException; an assembly that does not load throws PSSnapInException. The
        /// warning is null when the snap-in loaded cleanly.
        /// </summary>
        public static PSSnapInInfo ImportPSSnapIn(this InitialSessionState initialSessionState, string name, out PSSnapInException warning)
        {
            var snapIn = PSSnapInInfo.Read(name);
            try
            {
                initialSessionState.ImportPSModule(new[] { snapIn.ModuleName });
            }
            catch (Exception e) when (!(e is RuntimeException))
            {
                throw new PSSnapInException($"Cannot load Windows PowerShell snap-in {name} because of the following error: {e.Message}", e);
            }
            warning = null;
            return snapIn;
        }
    }

    public static class RunspaceSnapIns
    {
        extension(Runspace runspace)
        {
            /// <summary>
            /// The configuration of the runspace, whose snap-ins go into its session state.
            /// </summary>
            public RunspaceConfiguration RunspaceConfiguration => new RunspaceConfiguration(runspace.InitialSessionState);
        }
    }

    public class RunspaceConfiguration
    {
        private readonly InitialSessionState _sessionState;

        internal RunspaceConfiguration(InitialSessionState sessionState)
        {
            _sessionState = sessionState;
        }

        public PSSnapInInfo AddPSSnapIn(string name, out PSSnapInException warning)
        {
            return _sessionState.ImportPSSnapIn(name, out warning);
        }
    }
}
