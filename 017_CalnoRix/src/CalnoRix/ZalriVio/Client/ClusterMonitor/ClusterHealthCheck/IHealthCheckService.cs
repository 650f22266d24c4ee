using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck
{
    /// <summary>
    /// The coordinator's health status endpoint ("HealthCheckStatus"): the faulty reports of the
    /// last health check pulse.
    /// </summary>
    [ServiceContract]
    public interface IHealthCheckService
    {
        [OperationContract]
        HealthCheckStatusReport[] GetStatusReports();
    }
}
