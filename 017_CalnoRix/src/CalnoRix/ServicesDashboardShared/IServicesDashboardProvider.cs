using Dashboards.Shared;

namespace CalnoRix.ServicesDashboardShared
{
    /// <summary>
    /// Makes the services provider of a machine and lists the machines the dashboard can add.
    /// </summary>
    public interface IServicesDashboardProvider
    {
        IServicesProvider Create(ProviderDescriptor ProviderDescriptor);

        string[] EnumNetworkMachines();
    }
}
