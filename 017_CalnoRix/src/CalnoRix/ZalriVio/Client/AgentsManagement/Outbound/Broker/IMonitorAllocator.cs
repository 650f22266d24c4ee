using System.Collections.Generic;
using CalnoRix.ZalriVio.Communication.Outbound;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker
{
    /// <summary>
    /// Picks the outbound-ready monitor an agent connects to (the least used one, avoiding those
    /// the agent failed with) and reserves the connection on it.
    /// </summary>
    public interface IMonitorAllocator
    {
        MonitorEndpointData BorrowMonitorServerConnection(string computerName);

        MonitorConnectionData AllocateConnection(string computerName, IReadOnlyCollection<MonitorEndpointData> monitorsToAvoid);

        void ReportErrorForEstablishingConnection(MonitorEndpointData monitorEndpoint, string computerName, string proxyAddress, string errorMessage);
    }
}
