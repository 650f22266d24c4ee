using System;
using Dashboards.Shared;

namespace CalnoRix.InstalledSoftwareControllerShared
{
    /// <summary>
    /// Lists the programs and updates installed on the machine it describes; each list answers
    /// through the dashboard request.
    /// </summary>
    public interface IInstalledSoftwareProvider : IDisposable
    {
        ProviderDescriptor ProviderDescription { get; }

        void GetInstalledSoftwareAsync(AsyncOperationRequest<IInstalledSoftwareProvider> request);

        void GetInstalledUpdatesAsync(AsyncOperationRequest<IInstalledSoftwareProvider> request);
    }
}
