using System;

namespace CalnoRix.ZalriVio.Client.AutoRemediation
{
    /// <summary>
    /// Health state of one monitor, used to decide on auto-remediation.
    /// </summary>
    public interface IMonitorHealth
    {
        /// <summary>
        /// Raised when a monitor reports a configuration error.
        /// </summary>
        event EventHandler<MonitorConfigurationErrorEventArgs> MonitorConfigurationError;

        /// <summary>
        /// Represent if the monitor is currently connected to the preferred server that is configured in the server_connections.xml file in its program data folder.
        /// </summary>
        bool ConnectedToPreferredServer { get; set; }

        /// <summary>
        /// Represent the numbers of error of each monitor error type 
        /// </summary>
        CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.MonirtorErrorsInfo ErrorsBuffer { get; set; }

        /// <summary>
        /// Represent the version of the shared well-known credentials rules on the monitor.
        /// </summary>
        long MonitorSharedConfigVersion { get; set; }

        /// <summary>
        /// Trigger auto-remediation on the target monitor.
        /// </summary>
        /// <returns>The response of the auto-remediation request</returns>
        CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.AutoRemediationResponse AutoRemediate(CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.AutoRemediationRequest request);
    }
}
