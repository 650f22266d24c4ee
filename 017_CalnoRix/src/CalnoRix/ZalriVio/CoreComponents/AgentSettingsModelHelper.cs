/*
 * Builds a fixed default AgentSettingsModel. Connecting to the agent on port 40705 is mandatory,
 * and latency metrics are required but not encrypted. Remote update, crash reports and every
 * collection flag are switched off. Icon settings, the authentication key, the database timeout
 * and several other collection options are left null.
 */
using ZalriVio.ConfigurationModels.Models.AgentSettings;

namespace CalnoRix.ZalriVio.CoreComponents
{
    using Client.ActivityMonitor;
    using Client.Interfaces.Impl.Director;

    public static class AgentSettingsModelHelper
    {
        private const int DefaultConnectionPort = 40705;     // Port for connecting to the Agent.

        public static AgentSettingsModel DefaultModel
        {
            get
            {
                // A new instance is built on every read of DefaultModel, so a caller that changes
                // the returned object does not affect what later reads return.
                var result = new AgentSettingsModel(
                    connectionPort: DefaultConnectionPort,
                    isConnectionMandatory: true,
                    isConnectionLatencyMetricsMandatory: true,
                    isConnectionLatencyMetricsEncrypted: false,
                    isEnabled: true,
                    isRemoteUpdateEnabled: false,
                    isCrashReportEnabled: false,
                    iconSettings: null,
                    collectAppUsages: false,
                    collectP2PAndAuthenticationMetrics: false,
                    collectAdvancedMetrics: false,
                    authenticationKey: null,
                    databaseTimeout: null,
                    chromiumDataCollection: null,
                    collectLocalSystemWideActiveProcessList: false,
                    collectWindowsStoreAppsInActiveProcessList: null,
                    collectCitrixMetrics: null,
                    collectAppLockerUsages: 0);

                return result;
            }
        }
    }
}
