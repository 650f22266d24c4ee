using System.Management.Automation.Host;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// The empty host with a user interface, so what a script writes to its host reaches that
    /// interface.
    /// </summary>
    public class LightWeightHost : EmptyHost
    {
        private readonly PSHostUserInterface _ui;

        public LightWeightHost(PSHostUserInterface ui)
        {
            _ui = ui;
        }

        public override PSHostUserInterface UI => _ui;
    }
}
