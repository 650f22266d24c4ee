/*
 * Lists the management states of a VM, each with a display Description, and declares a machine
 * that exposes a connection address, a settable status, a status string and a pending-install
 * check.
 */
namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public enum VMStatus
    {
        /// <summary>
        /// Description attributes hold the display text, which can differ from the member name:
        /// Unamanged shows as "Unmanaged", PendingInstall as "Install Agent".
        /// </summary>
        [System.ComponentModel.Description("Unmanaged")]
        Unamanged,
        [System.ComponentModel.Description("Install Agent")]
        PendingInstall,
        [System.ComponentModel.Description("Managed")]
        Managed,
        [System.ComponentModel.Description("Broken Association")]
        BrokenAssociation,
        [System.ComponentModel.Description("No Initial Agent Connection")]
        NoInitialAgentConnection,
        [System.ComponentModel.Description("No Outbound Connection")]
        NoOutboundConnection,
    }

    public interface IExtensionMachine
    {
        string GetConnectionAddress();
        
        VMStatus Status { get; set; }
        
        string GetStatusString();
        
        bool IsPendingInstallStatus();
    }
}
