using System;
using Dashboards.Shared;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// Makes the file system provider of a machine, tests that one can be used, lists the
    /// machines and their users' profiles, and holds the alternative credentials the providers
    /// run with.
    /// </summary>
    public interface IFilesDashboardProvider : IDisposable
    {
        IFileSystemProvider Create(ProviderDescriptor ProviderDescriptor);

        TestFileSystemResults TestProviderDescriptor(ProviderDescriptor ProviderDescriptor, ProviderType providerType);

        string[] EnumNetworkMachines(ProviderType providerType);

        ProviderDescriptor[] EnumMachineUsers(string machineName, ProviderType providerType);

        void OnRpcImpersonateRequired();

        ImpersonationObject GetProviderFactoryImpersonationObject();

        void SetProviderFactoryImpersonationObject(ImpersonationObject impersonationObject);
    }
}
