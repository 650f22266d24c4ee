/*
 * Turns license usage metrics into ConnectionLimitSettings by taking the maximum connection count
 * from the highest-usage block.
 */
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Rest;

namespace HorizonDataServices
{
    internal class LicenseUsageConverter : IConverter<ConnectionLimitSettings, ConnectionServerMonitorLicenseUsageMetrics>
    {
        public ConnectionLimitSettings Convert(ConnectionServerMonitorLicenseUsageMetrics source)
        {
            if (source == null)
            {
                return null;
            }

            return new ConnectionLimitSettings
            {
                MaxConnections = source.connection_highest_usage?.maxConnecions ?? 0
            };
        }
    }
}
