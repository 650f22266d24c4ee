using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders;
using CalnoRix.ZalriVio.Client.Throttling;

namespace CalnoRix.ZalriVio.Client.MonitorService
{
    
    // Collects shared classes which implement metrics related Interfaces. 
    // helps remove duplicate code or shared code back to the source.
    // and would allow us to use them in other monitor service modules. 
    public interface IMonitorMetricsSources
    {
        /// <summary>
        /// Every member is settable, so any of them may be null until it is assigned.
        /// </summary>
        IConfigurationConnectionStatus ConfigurationConnectionStatus { get; set; }
        IConnectionsMetricsLogger ConnectionsMetricsLogger { get; set; }
        IHistoricalReportingFactory HistoricalReportingFactory { get; set; }
        IMonitorLogonController MonitorLogonController { get; set; }
        IMonitorErrorsBuffer MonitorErrorsBuffer { get; set; }
        /// <summary>
        /// Console engine shared with the other monitor service modules.
        /// </summary>
        paConsoleEngine paConsoleEngine { get; set; }
    }
}
