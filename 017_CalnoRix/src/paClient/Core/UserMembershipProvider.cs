/*
 * Finds a user's roles and checks whether a UPN exists. When the UPN's domain is in the local
 * monitor scope, the work is done locally. Otherwise the nodes from GetRelevantNodes are tried in
 * turn through their UserMembershipService clients, and the code moves on after each failure until
 * it reaches the last node or 10 seconds pass. Role lookups turn failures into empty lists, while
 * IsUpnExist lets them reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.UserMembership;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.Services;

namespace paClient.Core
{
	internal class UserMembershipProvider : IUserMembershipProvider
	{

		public IReadOnlyCollection<string> GetUserRoles(string upn, Guid correlationId)
		{
			// A null or empty UPN throws before the try block, so it is the only failure here not
			// turned into an empty list.
			if (string.IsNullOrEmpty(upn))
				throw new ArgumentNullException("upn", "UPN must be provided");

			try
			{
				return this.QueryUserRoles(upn, correlationId);
			}
			catch 
			{
				// Any failure becomes an empty role list, including the independent-site refusal
				// and failure on every node. QueryUserRoles has already logged it.
				return new List<string>();
			}
		}

		public IReadOnlyCollection<string> GetUserRolesByEmail(DexUserIdentifiers dexUserIdentifier)
		{
			// There is no argument check here; whatever the lookup throws becomes an empty list.
			try
			{
				return this.QueryUserRolesByEmail(dexUserIdentifier);
			}
			catch
			{
				var ret = new List<string>();
				return ret;
			}
		}
		public bool IsUpnExist(string upn, Guid correlationId)
		{
			// UPNs in local scope are checked without contacting other nodes.
			if (this.IsUpnInLocalScope(upn))
			{
				return this.ValidateUpn(upn);
			}

			var stopwatch = Stopwatch.StartNew();
			var relevantNodes = this.GetRelevantNodes();
			for (var i = 0; i < relevantNodes.Count; i++)
			{
				var relevantNode = relevantNodes[i];
				try
				{
					using (var client = relevantNode.GetOrCreateClient<IUserMembershipService>("UserMembershipService", true))
					{
						UserMembershipProvider.Log.Debug($"event_name=ValidateUpnExist upn={upn} node={relevantNode.Name} correlation_id={correlationId}");
						return client.Proxy.IsUpnExistOnSuitableNode(upn, correlationId.ToString());
					}
				}
				catch (Exception exception)
				{
					UserMembershipProvider.Log.Error($"event_name=ValidateUpnExistFailed upn={upn} node={relevantNode.Name} correlation_id={correlationId}", exception);
					// This rethrows on the last node, or once more than 10 seconds have passed
					// since the loop began; otherwise the next node is tried.
					if (i == relevantNodes.Count - 1 || stopwatch.Elapsed.TotalSeconds > 10)
						throw;
				}
			}

			throw new InvalidOperationException($"Failed to validate UPN '{upn}' on any of the target nodes within the timeout period.");
		}

		private IReadOnlyCollection<string> QueryUserRoles(string upn, Guid correlationId)
		{
			try
			{
				if (this.IsUpnInLocalScope(upn))
				{
					return SecurityPolicyFactory.Instance.GetUserRolesViaLocalNode(upn);
				}

				var paConsoleEngine = ServiceDirector.GetService<paConsoleEngine>();
				// On a monitor in independent-site mode, a UPN outside local scope is refused
				// instead of being sent to other nodes.
				if (paConsoleEngine.IsMonitor && ServiceDirector.GetService<IIndependentSitesHelper>().IsIndependentSiteMode)
				{
					throw new InvalidOperationException("User belongs to another independent site");
				}

				UserMembershipProvider.Log.Debug(string.Format("event_name=QueryingUserRoles upn={0} correlation_id={1}", upn, correlationId));
				var stopwatch = Stopwatch.StartNew();
				var relevantNodes = this.GetRelevantNodes();
				for (var i = 0; i < relevantNodes.Count; i++)
				{
					var relevantNode = relevantNodes[i];
					try
					{
						using (var client = relevantNode.GetOrCreateClient<IUserMembershipService>("UserMembershipService", true))
						{
							UserMembershipProvider.Log.Debug(string.Format("event_name=QueryingUserRolesViaNode upn={0} node={1} correlation_id={2}", upn, relevantNode.Name, correlationId));
							var roles = client.Proxy.GetUserRolesFromSuitableNode(upn, correlationId.ToString());
							UserMembershipProvider.Log.Debug(string.Format("event_name=QueriedUserRoles upn={0} count={1} correlation_id={2}", upn, roles.Length, correlationId));

							// The first node that answers wins, and no other node is asked.
							return roles;
						}
					}
					catch (Exception exception)
					{
						UserMembershipProvider.Log.Error(string.Format("event_name=QueryingUserRolesViaNodeFailed upn={0} node={1} correlation_id={2}", upn, relevantNode.Name, correlationId), exception);
						if (i == relevantNodes.Count - 1 || stopwatch.Elapsed.TotalSeconds > 10)
							throw;
					}
				}

				throw new InvalidOperationException($"Failed to query user roles for UPN '{upn}' on any of the target nodes within the timeout period.");
			}
			catch (Exception failure)
			{
				var message = string.Format("event_name=FailedToQueryUserRoles upn={0} correlation_id={1}", upn, correlationId);
				// A failure is logged as a warning when a WebSocketValidateSolveUserProvider
				// method is on the call stack, and as an error otherwise. In both cases the
				// exception is rethrown.
				if (this.IsCalledFromUpnValidation())
				{
					UserMembershipProvider.Log.Warn(message, failure);
				}
				else
				{
					UserMembershipProvider.Log.Error(message, failure);
				}
				throw;
			}
		}

		private bool IsCalledFromUpnValidation()
		{
			// This captures the whole current stack each time it runs.
			StackFrame[] frames = new StackTrace().GetFrames();
			return frames != null && frames.Select((StackFrame frame) => frame.GetMethod()).Any((MethodBase method) => method.DeclaringType == typeof(WebSocketValidateSolveUserProvider));
		}

		private IReadOnlyCollection<string> QueryUserRolesByEmail(DexUserIdentifiers dexUserIdentifier)
		{
			return SecurityPolicyFactory.Instance.GetUserRolesViaEmail(dexUserIdentifier);
		}
		public bool IsUpnInLocalScope(string upn)
		{
			// The domain is checked against a SiteMap built anew from the cluster's sites.
			var domain = Utilities.GetDomainNameFromUpn(upn);
			var siteMap = new SiteMap(this.clusterController.Cluster.Sites);
			return siteMap.IsDomainInMonitorScope(domain);
		}

		public bool ValidateUpn(string upn)
		{
			try
			{
				// A non-null result from UserTokens.JP means the UPN exists. A null result or an
				// exception is logged and gives false.
				if (UserTokens.JP(upn) != null)
				{
					return true;
				}
				UserMembershipProvider.Log.Error($"Couldn't get ds user for upn: {upn}");
			}
			catch (Exception exception)
			{
				UserMembershipProvider.Log.Error($"Couldn't get ds user for upn: {upn}", exception);
			}

			return false;
		}

		public UserMembershipProvider(IClusterController clusterController)
		{
			if (clusterController == null)
			{
				throw new ArgumentNullException("clusterController");
			}

			this.clusterController = clusterController;
		}

		private List<ClusterNode> GetRelevantNodes()
		{
			ITemplateActivator activator = this.clusterController.RoleManager.TemplateActivator;
			Random localRandom = new Random();
			ClusterNode localNode = this.clusterController.Cluster.LocalNode;
			Func<ClusterNode, bool> predicate = (ClusterNode node) => node.ID != localNode.ID;
			// Orders nodes by random keys, adding 1 for nodes without an active or backup
			// coordinator role, which leans the order slightly toward coordinators. Next() stays
			// below int.MaxValue, so adding 1 cannot overflow. A coordinator drawing 500 keeps
			// 500, while another node drawing 500 gets 501 and sorts after it.
			Func<ClusterNode, int> keySelector = (ClusterNode node) => activator.HasRole(node.Template, eRole.ActiveCoordinator) || activator.HasRole(node.Template, eRole.BackupCoordinator) ? localRandom.Next() : localRandom.Next() + 1;
			List<ClusterNode> list = this.clusterController.Cluster.Nodes.GetNodes().Where(predicate).OrderBy(keySelector).ToList();
			// With no other node there is nothing to try, so the callers' loops always get at
			// least one node.
			if (!list.Any())
			{
				throw new InvalidOperationException("There are no appropriate nodes in the cluster");

			}
			
			return list;
		}

		/// <summary>
		/// One log4net logger, named UserMembershipProvider, is shared by all instances.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger("UserMembershipProvider");

		private readonly IClusterController clusterController;
	}
}
