/*
 * Answers role and UPN-existence queries for a user in a cluster. A UPN whose domain is in the
 * monitor scope of the cluster's sites is handled on this node through SecurityPolicyFactory or
 * UserTokens. Otherwise the other cluster nodes are asked one at a time through their
 * UserMembershipService client, in a random order, until one answers or the retry rules give up.
 * The public role getters turn every failure into an empty list. IsUpnExist instead lets a remote
 * failure propagate.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.UserMembership;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;


namespace FolderTreeSync
{
    internal class ClusterUserMembershipProvider : IUserMembershipProvider
    {
        #region members


        private static readonly ILog UserMembershipLogger = LogManager.GetLogger("UserMembershipProvider");

        /// <summary>
        /// Read by the local-scope check for the cluster's sites and by node selection for nodes,
        /// the local node and roles.
        /// </summary>
        private readonly IClusterController _clusterController;

        #endregion

        #region c'tor

        /// <summary>
        /// Initializes a new instance of the <see cref="ClusterUserMembershipProvider"/> class.
        /// </summary>
        /// <param name="clusterController">The cluster controller.</param>
        /// <exception cref="ArgumentNullException">clusterController</exception>
        public ClusterUserMembershipProvider(IClusterController clusterController)
        {
            _clusterController = clusterController ?? throw new ArgumentNullException(nameof(clusterController));
        }

        #endregion


        public IReadOnlyCollection<string> GetUserRoles(string upn, Guid correlationId)
        {
            // This check sits outside the try, so it is the one exception GetUserRoles passes to
            // callers. An empty string also raises ArgumentNullException.
            if (string.IsNullOrEmpty(upn))
            {
                throw new ArgumentNullException(nameof(upn), "UPN must be provided");
            }

            try
            {
                // Failures thrown below are logged there first. This includes the independent-site
                // refusal and a cluster with no other nodes.
                return GetUserRolesFromSuitableNode(upn, correlationId);
            }
            catch
            {
                //If some error occurred, returning empty groups for the user in order to prevent evaluation of permissions
                return new List<string>();
            }
        }

        public IReadOnlyCollection<string> GetUserRolesByEmail(DexUserIdentifiers dexUserIdentifier)
        {
            try
            {
                return GetUserRolesFromConfigurationServiceClient(dexUserIdentifier);
            }
            catch
            {
                //If some error occurred, returning empty groups for the user in order to prevent evaluation of permissions
                return new List<string>();
            }
        }

        public bool IsUpnExist(string upn, Guid correlationId)
        {
            // A local-scope UPN never reaches remote nodes, and ValidateUpn reports its own
            // failures as false rather than throwing.
            if (IsUpnInLocalScope(upn))
            {
                return ValidateUpn(upn);
            }

            var sw = Stopwatch.StartNew();

            var nodes = SelectNodesToQueryUserGroups();

            // A failed node leads to the next one unless it was the last node or more than ten
            // seconds have passed since the stopwatch started; then the exception is rethrown.
            // With three nodes where the first fails after twelve seconds, the other two are never
            // tried. Time is checked only after a failure, so a slow successful answer is still
            // returned.
            for (var index = 0; index < nodes.Count; index++)
            {
                var targetNode = nodes[index];
                try
                {
                    using (var client = targetNode.GetOrCreateClient<IUserMembershipService>("UserMembershipService", true))
                    {
                        UserMembershipLogger.Debug(
                            $"event_name=ValidateUpnExist upn={upn} node={targetNode.Name} correlation_id={correlationId}"
                        );

                        // The first node that answers decides, even with false; no further node is
                        // asked.
                        var isUpnExist = client.Proxy.IsUpnExistOnSuitableNode(upn, correlationId.ToString());
                        return isUpnExist;
                    }
                }
                catch (Exception ex)
                {

                    UserMembershipLogger.Error(
                        $"event_name=ValidateUpnExistFailed upn={upn} node={targetNode.Name} correlation_id={correlationId}",
                        ex
                    );
                    if (index == nodes.Count - 1 || sw.Elapsed.TotalSeconds > 10)
                    {
                        throw;
                    }
                }
            }

            throw new InvalidOperationException($"Failed to validate UPN '{upn}' on any of the target nodes within the timeout period.");
        }

        private IReadOnlyCollection<string> GetUserRolesFromSuitableNode(string upn, Guid correlationId)
        {
            try
            {
                if (IsUpnInLocalScope(upn))
                {
                    return SecurityPolicyFactory.Instance.GetUserRolesViaLocalNode(upn);
                }

                // A non-local UPN is refused outright when this node is a monitor in
                // independent-site mode. The outer catch logs this and rethrows it.
                if (ServiceDirector.GetService<paConsoleEngine>().IsMonitor &&
                    ServiceDirector.GetService<IIndependentSitesHelper>().IsIndependentSiteMode)
                {
                    throw new InvalidOperationException("User belongs to another independent site");
                }

                UserMembershipLogger.Debug(
    $"event_name=QueryingUserRoles upn={upn} correlation_id={correlationId}");

                var sw = Stopwatch.StartNew();

                var nodes = SelectNodesToQueryUserGroups();

                for (var index = 0; index < nodes.Count; index++)
                {
                    var targetNode = nodes[index];
                    try
                    {
                        using (var client = targetNode.GetOrCreateClient<IUserMembershipService>("UserMembershipService", true))
                        {
                            UserMembershipLogger.Debug(
                                $"event_name=QueryingUserRolesViaNode upn={upn} node={targetNode.Name} correlation_id={correlationId}"
                            );
                            // Node failures here follow the same rules as in IsUpnExist: try the
                            // next node unless this was the last one or the time limit has passed.
                            var userGroups = client.Proxy.GetUserRolesFromSuitableNode(upn, correlationId.ToString());
                            UserMembershipLogger.Debug(
                                $"event_name=QueriedUserRoles upn={upn} count={userGroups.Length} correlation_id={correlationId}");
                            return userGroups;
                        }
                    }
                    catch (Exception ex)
                    {
                        UserMembershipLogger.Error(
                            $"event_name=QueryingUserRolesViaNodeFailed upn={upn} node={targetNode.Name} correlation_id={correlationId}",
                            ex
                        );
                        const double SECONDS_TO_QUERY_USER_GROUPS = 10;
                        
                        if (index == nodes.Count - 1 || sw.Elapsed.TotalSeconds > SECONDS_TO_QUERY_USER_GROUPS)
                        {
                            // 10 seconds limit is passed or if this is the last node, make sure we throw an exception, and not returning an empty list of groups
                            throw;
                        }
                    }
                }
                throw new InvalidOperationException($"Failed to query user roles for UPN '{upn}' on any of the target nodes within the timeout period.");
            }
            catch (Exception ex)
            {
                var property = $"event_name=FailedToQueryUserRoles upn={upn} correlation_id={correlationId}";
                // The same failure is logged as a warning rather than an error when the licensing
                // path is on the call stack.
                if (IsCalledFromLicensingService())
                {
                    UserMembershipLogger.Warn(property, ex);
                }
                else
                {
                    UserMembershipLogger.Error(property, ex);
                }
                throw;
            }
        }

        private IReadOnlyCollection<string> GetUserRolesFromConfigurationServiceClient(DexUserIdentifiers dexUserIdentifier)
        {
            return SecurityPolicyFactory.Instance.GetUserRolesViaEmail(dexUserIdentifier);
        }

       public bool IsUpnInLocalScope(string upn)
        {
            // The domain part of the UPN is checked against a SiteMap rebuilt from the current
            // cluster sites on every call.
            string domain = Utilities.GetDomainNameFromUpn(upn);
            SiteMap siteMap=new SiteMap(_clusterController.Cluster.Sites);
           return  siteMap.IsDomainInMonitorScope(domain);

        }

       public  bool ValidateUpn(string upn)
        {
            try
            {
                // A non-null user means the UPN exists. A null result or any exception yields
                // false, logged as an error.
                var user = UserTokens.ValidateUpnViaLocalNodeProvider(upn);

                if (user != null)
                {
                    return true;
                }
                else
                {
                    UserMembershipLogger.Error($"Couldn't get ds user for upn: {upn}");
                    return false;
                }
            }
            catch (Exception ex)
            {
                UserMembershipLogger.Error($"Couldn't get ds user for upn: {upn}", ex);
                return false;
            }
          
        }

        private List<ClusterNode> SelectNodesToQueryUserGroups()
        {
            var random = new Random();
            var templateActivator = _clusterController.RoleManager.TemplateActivator;
            var localNode = _clusterController.Cluster.LocalNode;
            // The local node is left out, and each remaining node gets a random sort key.
            var nodes = _clusterController.Cluster.Nodes.GetNodes()
                .Where(x => x.ID != localNode.ID)
                .OrderBy(x => templateActivator.HasRole(x.Template, eRole.ActiveCoordinator) || templateActivator.HasRole(x.Template, eRole.BackupCoordinator) ? random.Next() : random.Next() + 1)
                .ToList();

            if (!nodes.Any())
            {
                // A cluster holding only the local node ends up here. IsUpnExist propagates this,
                // and GetUserRoles turns it into an empty list.
                throw new InvalidOperationException("There are no appropriate nodes in the cluster");
            }

            return nodes;
        }

        private static bool IsCalledFromLicensingService()
        {
            // Walks the current call stack and reports true if any frame's method is declared on
            // WebSocketValidateSolveUserProvider.
            var stackTrace = new StackTrace();
            StackFrame[] stackFrames = stackTrace.GetFrames();

            if (stackFrames == null)
            {
                return false;
            }

            return stackFrames
                .Select(f => f.GetMethod())
                .Any(method => method.DeclaringType == typeof(WebSocketValidateSolveUserProvider));
        }
    }
}
