using System;
using System.IO;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Xunit;
using ZalriVio.PowerShell.User.Cmdlets;

namespace CalnoRix.Tests.PowerShell
{
    // Runs the module's cmdlets as a user's PowerShell does: imported from the library, called by
    // their names with named parameters.
    internal static class ModuleHost
    {
        private static readonly InitialSessionState Session;

        static ModuleHost()
        {
            // The API-token store sits under the user's application data; the tests keep theirs
            // in a folder of their own.
            ConfigFolder = Path.Combine(Path.GetTempPath(), "calnorix-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigFolder);
            Session = InitialSessionState.Create();
            Session.ImportPSModule(new[] { typeof(ZalriVioPSCmdlet).Assembly.Location });
        }

        internal static string ConfigFolder { get; }

        internal static System.Management.Automation.PowerShell Command(string name, params object[] namesAndValues)
        {
            var ps = System.Management.Automation.PowerShell.Create(Session).AddCommand(name);
            for (var i = 0; i < namesAndValues.Length; i += 2)
            {
                ps.AddParameter((string)namesAndValues[i], namesAndValues[i + 1]);
            }
            return ps;
        }
    }

    // The token store is one file for the whole run, so these tests take turns.
    [CollectionDefinition("PowerShell module", DisableParallelization = true)]
    public class PowerShellModuleCollection
    {
    }
}
