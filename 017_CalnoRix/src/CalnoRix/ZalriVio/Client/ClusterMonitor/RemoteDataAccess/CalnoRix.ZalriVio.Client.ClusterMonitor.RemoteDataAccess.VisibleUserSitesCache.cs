/*
 * Answers site-level permission queries for a user by asking an aggregator node's permission
 * evaluator service, and keeps each answer in an expiring cache keyed by the user's principle
 * context. GetItem reads through that cache, which uses EvaluatePermissions to build an entry.
 * GetCacheItems skips the cache and fetches the evaluator's current data directly. Both paths
 * choose the node through GetAggregatorNode, and both turn a failure into a logged error and a
 * fallback result rather than an exception.
 */
using System;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.Caching;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Exceptions;
using CalnoRix.ZalriVio.Common.TenantSupport;
using CalnoRix.ZalriVio.Schema.Importers;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
	public class VisibleUserSitesCache : IVisibleUserSitesCache
	{
		readonly IClusterController clusterController;
		readonly IIndependentSitesHelper independentSitesHelper;
		readonly ICacheWithExpiration<PrincipleContext, SiteLevelPermissionResponse> permissionsCache;

		static readonly ILog Log = LogManager.GetLogger("VisibleUserSitesCache");
		public VisibleUserSitesCache(IClusterController clusterController, IIndependentSitesHelper independentSitesHelper)
		{
			this.clusterController = clusterController;
			this.independentSitesHelper = independentSitesHelper;
			// EvaluatePermissions is handed to the cache as the function that produces a response
			// for a user, and entries are created with a five-minute expiry.
			permissionsCache = new RoleBasedPrincipleContextCache<SiteLevelPermissionResponse>(TimeSpan.FromMinutes(5.0), EvaluatePermissions);
		}
		ClusterNode GetFolderAggregationNode()
		{
			return clusterController.FindSingleRole(eRole.FolderAggregation);
		}
		ClusterNode GetGlobalAggregatorNode()
		{
			// This throws rather than returning null. Both callers reach it inside their try
			// blocks, so the exception is logged and becomes an error response or null.
			if (!independentSitesHelper.CurrentSiteIsGlobal)
			{
				throw new Exception("Can't access Global Aggregation from this node");
			}
			return independentSitesHelper.GetCurrentSiteGlobalAggregatorNode();
		}
		/// <summary>
		/// Outside independent-site mode, the single node holding the FolderAggregation role
		/// answers. In that mode only a global site can answer, through its global aggregator.
		/// </summary>
		ClusterNode GetAggregatorNode()
		{
			if (!independentSitesHelper.IsIndependentSiteMode)
			{
				return GetFolderAggregationNode();
			}
			return GetGlobalAggregatorNode();
		}
		SiteLevelPermissionResponse EvaluatePermissions(PrincipleContext user)
		{
			SiteLevelPermissionRequest siteLevelPermissionRequest = new SiteLevelPermissionRequest
			{
				User = user
			};
			try
			{
				return GetAggregatorNode().GetSiteLevelPermissionEvaluatorService().Proxy.Evaluate(siteLevelPermissionRequest);
			}
			catch (Exception ex)
			{
				// A failure still yields a response object whose Error holds the exception
				// message, so GetItem callers must inspect Error instead of catching.
				Log.Error("Failed to get site level permission response", ex);
				return new SiteLevelPermissionResponse
				{
					Error = ex.Message
				};
			}
		}

		public SiteLevelPermissionResponse GetItem(PrincipleContext user)
		{
			return permissionsCache.GetItem(user);
		}
		public SiteLevelPermissionCacheResponse GetCacheItems()
		{
			try
			{
				return GetAggregatorNode().GetSiteLevelPermissionEvaluatorService().Proxy.GetCurrentData();
			}
			catch (Exception ex)
			{
				Log.Error("Failed to get cached items", ex);
				// Returns null on any failure, so callers must check for null before use.
				return null;
			}
		}
	}
}
