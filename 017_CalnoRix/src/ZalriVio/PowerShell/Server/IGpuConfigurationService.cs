/*
 * Async contract for applying GPU monitoring settings, with one call for general requests and one
 * for host requests. Each runs for the given PrincipleContext.
 */
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Contract.GPUMonitoring;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace ZalriVio.PowerShell.Server
{
    public interface IGpuConfigurationService
    {
        Task SetGpuMonitoringConfiguration(PrincipleContext user,GpuMonitoringRequest request);
        
        Task SetGpuHostMonitoringConfiguration(PrincipleContext user,GpuMonitoringHostRequest request);
    }
}
