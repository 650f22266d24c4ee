using System.Linq;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck
{
    /// <summary>
    /// Serves the health check manager's reports.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class HealthCheckService : IHealthCheckService
    {
        private readonly IHealthCheckManager _healthCheckManager;

        public HealthCheckService(IHealthCheckManager healthCheckManager)
        {
            _healthCheckManager = healthCheckManager;
        }

        public HealthCheckStatusReport[] GetStatusReports()
        {
            return _healthCheckManager.GetStatusReports.ToArray();
        }
    }
}
