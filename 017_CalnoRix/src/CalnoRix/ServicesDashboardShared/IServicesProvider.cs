using System;
using Dashboards.Shared;

namespace CalnoRix.ServicesDashboardShared
{
    /// <summary>
    /// Works the Windows services of the machine it describes; each operation answers through the
    /// dashboard request it is given.
    /// </summary>
    public interface IServicesProvider : IDisposable
    {
        ProviderDescriptor ProviderDescriptor { get; }

        void GetAllServicesAsync(AsyncOperationRequest<IServicesProvider> request);

        void StartAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName);

        void StopAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName);

        void PauseAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName);

        void RestartAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName);

        void RemoveAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName);

        void EditPropertiesAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName, ServiceProperties oServiceProperties);

        void ChangeLogLevel(AsyncOperationRequest<IServicesProvider> request, string serviceName);

        void SetMonitorGcServerMode(AsyncOperationRequest<IServicesProvider> request, string serviceName);
    }
}
