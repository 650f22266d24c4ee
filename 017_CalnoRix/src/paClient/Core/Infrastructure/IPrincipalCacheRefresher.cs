/*
 * Requests a cache refresh for one PrincipleContext user and returns nothing to the caller.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace paClient.Core.Infrastructure
{
	internal interface IPrincipalCacheRefresher
	{
		void TryRefreshCache(PrincipleContext user);
	}
}
