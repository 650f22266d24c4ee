using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck
{
    /// <summary>
    /// Runs the cluster's health checks on each pulse and keeps the faulty reports of the last one.
    /// </summary>
    public interface IHealthCheckManager
    {
        IEnumerable<HealthCheckStatusReport> GetStatusReports { get; }

        void HealthCheckStatusReportsForClusterPulse();
    }
}
