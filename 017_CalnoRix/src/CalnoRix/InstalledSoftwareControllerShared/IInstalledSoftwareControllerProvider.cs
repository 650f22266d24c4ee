using Dashboards.Shared;

namespace CalnoRix.InstalledSoftwareControllerShared
{
    /// <summary>
    /// Makes the installed software provider of a machine.
    /// </summary>
    public interface IInstalledSoftwareControllerProvider
    {
        IInstalledSoftwareProvider Create(ProviderDescriptor ProviderDescriptor);

        /// <summary>
        /// The names of the machines that can be added.
        /// </summary>
        string[] EnumNetworkMachines();

        /// <summary>
        /// The users logged on to this machine, one descriptor each.
        /// </summary>
        ProviderDescriptor[] EnumMachineUsers();
    }
}
