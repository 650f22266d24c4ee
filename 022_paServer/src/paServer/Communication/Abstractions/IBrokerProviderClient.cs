using System.Threading;
using CalnoRix.ZalriVio.Communication.Outbound;

namespace paServer.Communication.Abstractions
{
    public interface IBrokerProviderClient
    {
        MonitorEndpointData GetBroker(string pat, string computerName, CancellationToken cancellationToken);
    }
}
