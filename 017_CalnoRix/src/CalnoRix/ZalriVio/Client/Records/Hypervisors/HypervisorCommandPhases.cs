/*
 * Phases of a hypervisor command: agent start, sending action, installing extension.
 */
namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public enum HypervisorCommandPhases
    {
        StartAgent,
        SendingAction,
        InstallingExtension
    }
}
