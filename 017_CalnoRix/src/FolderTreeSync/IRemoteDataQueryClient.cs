/*
 * Runs remote JSON queries asynchronously and returns a Newtonsoft JToken, with a separate
 * per-user cache refresh through TryRefreshCache.
 */
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace FolderTreeSync
{
    internal interface IRemoteDataQueryClient
    {
        Task<JToken> QueryJson(QueryJsonRequest queryRequest, CancellationToken cancellationToken);

        void TryRefreshCache(PrincipleContext user);
    }
}
