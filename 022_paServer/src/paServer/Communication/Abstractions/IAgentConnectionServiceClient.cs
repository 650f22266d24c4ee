using System.Threading;

namespace paServer.Communication.Abstractions
{
    public interface IAgentConnectionServiceClient
    {
        ConnectResult Connect(string pat, string computerName, string reservationId, string subscriptionId, CancellationToken cancellationToken);

        string ConnectExtension(string pat, string computerName, string extensionId, string subscriptionId, CancellationToken cancellationToken);

        ConnectResult Reconnect(string pat, string computerName, string subscriptionId, CancellationToken cancellationToken);
    }
}
