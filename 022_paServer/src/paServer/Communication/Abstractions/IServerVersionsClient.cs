using System.Threading;

namespace paServer.Communication.Abstractions
{
    public interface IServerVersionsClient
    {
        ServerVersionsData GetVersions(CancellationToken cancellationToken);
    }
}
