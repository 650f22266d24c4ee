/*
 * Looks up monitor endpoints by key, builds connection data from a key and a set of endpoints, and
 * applies domain, address and thumbprint settings to an endpoint.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Communication.Outbound;

namespace FolderTreeSync
{
    internal interface IMonitorEndpointProvider
    {
        MonitorEndpointData GetEndpoint(string key);

        MonitorConnectionData BuildConnection(string key, IReadOnlyCollection<MonitorEndpointData> endpoints);

        void ApplyEndpointSettings(MonitorEndpointData endpoint, string domain, string address, string thumbprint);
    }
}
