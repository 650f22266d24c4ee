/*
 * Contract whose one method, TryRefreshCache, takes a PrincipleContext user.
 */
namespace A
{
    internal interface WEB
    {
        void TryRefreshCache(CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.PrincipleContext user);
    }
}
