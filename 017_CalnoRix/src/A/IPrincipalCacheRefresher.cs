/*
 * Tries to refresh cached principal data for the given user context.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace A
{
    internal interface IPrincipalCacheRefresher
    {
        void TryRefreshCache(PrincipleContext user);
    }
}
