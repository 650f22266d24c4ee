/*
 * Carries the information source that asked for a hypervisor deployment and its runtime version
 * string, both set once in the constructor.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public class DeployHypervisorEventArgs
    {
        public DeployHypervisorEventArgs(ExtensionInformationSource source, string runtime)
        {
            Source = source;
            RuntimeVersion = runtime;
        }
        public string RuntimeVersion { get; private set; }
        public ExtensionInformationSource Source { get; private set; }

    }
}
