/*
 * Declares a single call that tries to refresh the cache for a given PrincipleContext user.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace A
{
	internal interface IPrincipleCacheRefresher
	{
		void TryRefreshCache(PrincipleContext user);
	}
}
