// Stands in for PSCommand of System.Management.Automation: the commands a PowerShell is to run,
// here one script.
namespace System.Management.Automation
{
    public sealed class PSCommand
    {
        internal string Script { get; private set; }

        public PSCommand AddScript(string script)
        {
            if (Script != null)
                throw new NotSupportedException("This host runs one command at a time.");
            Script = script;
            return this;
        }
    }
}
