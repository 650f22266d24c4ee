namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck
{
    /// <summary>
    /// A cluster component that checks its own state and can repair what its report finds.
    /// </summary>
    public interface IHealthCheckReporter
    {
        HealthCheckStatusReport Validate();

        void AutoFix(HealthCheckStatusReport report);
    }
}
