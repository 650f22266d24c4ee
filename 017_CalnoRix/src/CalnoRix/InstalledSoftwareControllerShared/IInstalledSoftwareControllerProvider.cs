using Dashboards.Shared;

namespace CalnoRix.InstalledSoftwareControllerShared
{
    /// <summary>
    /// Makes the installed software provider of a machine.
    /// </summary>
    public interface IInstalledSoftwareControllerProvider
    {
        IInstalledSoftwareProvider Create(ProviderDescriptor ProviderDescriptor);
    }
}
