using System.Threading;

namespace paServer.Communication.Abstractions
{
    public interface ISecurityServiceClient
    {
        string CreatePat(string agentComputerName, string registrationKey, CancellationToken cancellationToken);
    }
}
