using System.Collections.Generic;
using System.Threading;
using CalnoRix.ZalriVio.Communication.Outbound;

namespace paServer.Communication.Abstractions
{
    public interface IConnectionBrokerClient
    {
        MonitorConnectionData AllocateConnectionForComputerAgent(
            string pat,
            string agentComputerName,
            IReadOnlyCollection<MonitorEndpointData> monitorsToAvoid,
            CancellationToken cancellationToken);

        void ReportConnectionError(
            string pat,
            string agentComputerName,
            MonitorEndpointData monitorEndpoint,
            string proxyAddress,
            string errorMessage,
            CancellationToken cancellationToken);
    }
}
