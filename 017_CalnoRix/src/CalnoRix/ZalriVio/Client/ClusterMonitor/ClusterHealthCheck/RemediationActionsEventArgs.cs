using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck
{
    /// <summary>
    /// The failed checks sent to the manager that reported them, for it to repair.
    /// </summary>
    public class RemediationActionsEventArgs : EventArgs
    {
        public RemediationActionsEventArgs(IEnumerable<HealthCheckSingleReport> reports)
        {
            Reports = reports;
        }

        public IEnumerable<HealthCheckSingleReport> Reports { get; private set; }
    }
}
