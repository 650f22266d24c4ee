/*
 * WCF contract that sets the GPU monitoring configuration, once from a general request and once
 * from a host request, with both calls returning Tasks; it also inherits IsAlive.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Contract.GPUMonitoring;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface IGpuMonitoringService : IPowershellService
    {
        [OperationContract]
        Task SetGpuMonitoringConfiguration(GpuMonitoringRequest request);

        [OperationContract]
        Task SetGpuHostMonitoringConfiguration(GpuMonitoringHostRequest request);
    }
}
