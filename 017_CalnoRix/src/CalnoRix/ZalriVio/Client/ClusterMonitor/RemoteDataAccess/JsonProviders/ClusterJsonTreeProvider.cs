/*
 * Serves the monitored entity tree as JSON-ready node lists filtered by the requesting principal.
 * A request either goes to the site's global aggregator over a service proxy or is answered
 * locally from a per-principal tree dictionary keyed by node id. Locally, requested ids are looked
 * up in that dictionary, Monitor Administration root children are stripped for non-admin users,
 * and each found item is mapped with one level of children. The per-user cache is cleared when the
 * security policy or the folder tree changes, so those events must stay subscribed until Dispose
 * removes them.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Caching;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Tree;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public class ClusterJsonTreeProvider : IJsonTreeProvider, IDisposable
    {
        private IUserAuthorizationManager _userAuthorizationManager;
        /// <summary>
        /// Lifetime of each per-user tree held in treeCache.
        /// </summary>
        private static double cacheExpirationMinutes = 20.0;
        /// <summary>
        /// Per-principal tree cache; on a miss or expiry it loads through GetTreeItemInfoByUser.
        /// </summary>
        private ICacheWithExpiration<PrincipleContext, Dictionary<string, TreeItemInfo>> treeCache;
        /// <summary>
        /// Tree kept for role principals (PrincipleType 1), outside treeCache.
        /// </summary>
        private Dictionary<string, TreeItemInfo> CachedTree;
        /// <summary>
        /// UTC time of the last CachedTree load; a stored time earlier than now triggers a reload.
        /// </summary>
        private DateTime CachedTreeUpdateg;
        private paConsoleEngine consoleEngine;
        private static readonly EntityTypeSet entitySet;

        public ClusterJsonTreeProvider()
        {
            _userAuthorizationManager = ServiceDirector.GetService<IUserAuthorizationManager>();
            // The cache is built before the event subscriptions below, so both handlers always
            // have a cache to reset.
            treeCache = new RoleBasedPrincipleContextCache<Dictionary<string, TreeItemInfo>>(TimeSpan.FromMinutes(cacheExpirationMinutes), GetTreeItemInfoByUser);
            SecurityPolicyFactory.Instance.SecurityPolicyChanged += Instance_SecurityPolicyChanged;
            consoleEngine = ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
            // The console engine may be absent or may not be a paConsoleEngine, so the folder-tree
            // subscription is skipped in that case.
            if (consoleEngine?.FolderTree != null)
            {
                consoleEngine.FolderTree.TreeUpdated += FolderTree_TreeUpdated;
            }
        }

        private void Instance_SecurityPolicyChanged(object sender, SecurityPolicyChangedEventArgs e)
        {
            treeCache.ResetCache();
        }

        private void FolderTree_TreeUpdated(object sender, EventArgs e)
        {
            treeCache.ResetCache();
        }

        public GetTreeJsonResponse GetTreeNodes(TreeNodeDescriptor[] treeNodes, PrincipleContext user)
        {
            var isManagementService = ServiceDirector.GetService<IIndependentSitesHelper>();
            // Only a non-aggregator site in independent-site mode forwards the request; all other
            // setups, aggregators included, answer from local data.
            if (isManagementService.IsIndependentSiteMode && !isManagementService.IsGlobalAggregator)
            {
                var GlobalAggregatorNode = isManagementService.GetCurrentSiteGlobalAggregatorNode();
                // A missing aggregator yields a failure response with its own error code instead
                // of a fallback to local data.
                if (GlobalAggregatorNode == null)
                    return new GetTreeJsonResponse { success = false, error = "Global Aggregator is missing", errorCode = (int)SolveMonitorErrorCode.GlobalAggregatorWasNotFound };

                return TryGetTreeNodesFromGlobalAggregatorNode(GlobalAggregatorNode, treeNodes, user);
            }
            return GetTreeNodesLocally(treeNodes, user);

        }

        public GetTreeJsonResponse GetTreeNodesLocally(TreeNodeDescriptor[] treeNodes, PrincipleContext user)
        {
            GetTreeJsonResponse response = new GetTreeJsonResponse();
            try
            {
                // Read-only principals are accepted even when IsValidUser is false; a null user is
                // rejected.
                if (user == null || (!user.IsCUReadOnly() && !user.IsValidUser()))
                {
                    throw new Exception("upn or email must be provided");
                }

                //CU-433730: allow only users who has permissions towards SE
                if (!_userAuthorizationManager.CheckUseSolvePermissions(user))
                {
                    throw new CalnoRix.ZalriVio.Client.SecurityPolicy.EvaluationFailedException($"user= {user.Username} is not authorized to use SOLVE.");
                }

                // Timestamp is taken before filtering, so it marks when the request began.
                response.currentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);
                var treeItems = GetFilteredTreeItems(treeNodes, user);
                response.data = treeItems.Select(item => new NodeInfo
                {
                    Name = item.Name,
                    Id = item.ObjectGuid,
                    Type = item.Type,
                    ContainerType = item.ContainerType,
                    ParentId = (item.ObjectGuid == Guid.Empty.ToString()) ? null : item.ParentGuid,
                    Path = item.Path,
                    ErrorCode = item.ErrorCode,
                    Children = string.IsNullOrEmpty(item.ErrorCode) ? GetChildrenNodeInfo(item) : null
                })
                .ToArray();

                response.success = true;
                // total and returned both equal the number of found items, so ids that were not
                // found are not counted.
                response.total = response.returned = treeItems.Count;
            }
            catch (CalnoRix.ZalriVio.Client.SecurityPolicy.EvaluationFailedException ex)
            {
                // A permission denial still reports success = true, and the caller tells it apart
                // by errorCode UseSolveNotAllowed.
                response.success = true;
                response.error = ex.Message;
                response.errorCode = Convert.ToInt32(SolveMonitorErrorCode.UseSolveNotAllowed);
            }
            catch (Exception ex)
            {
                // Any other failure, including the null or invalid user check above, gives success
                // = false with the general error code.
                response.success = false;
                response.error = ex.Message;
                response.errorCode = Convert.ToInt32(SolVEGeneralErrors.GeneralError);
            }
            return response;
        }

        private static GetTreeJsonResponse TryGetTreeNodesFromGlobalAggregatorNode(ClusterNode globalAggregatorNode, TreeNodeDescriptor[] treeNodes, PrincipleContext user)
        {
            try
            {
                // A null treeNodes array gives a request with null TreeNodeIds, and the remote
                // side decides what that means.
                var request = new GetTreeNodesRequest
                {
                    TreeNodeIds = treeNodes?.Select(t => t.treeNodeId).ToArray(),
                    User = user,
                };
                return TreeResponseMappers.ToTreeJsonResponse(globalAggregatorNode.GetTreeService().Proxy.GetTreeNodes(request));
            }
            catch (Exception ex)
            {
                // Proxy or mapping exceptions become a failure response, so this method does not
                // throw.
                return new GetTreeJsonResponse { success = false, error = ex.Message, errorCode = Convert.ToInt32(SolVEGeneralErrors.GeneralError) };
            }
        }

        /// <summary>
        /// Maps direct children only; each child reports ChildrenCount rather than nested children,
        /// so deeper levels need another request.
        /// </summary>
        private ChildNodeInfo[] GetChildrenNodeInfo(TreeItemInfo TreeItem)
        {
            // Returns null, not an empty array, when the item has no children dictionary.
            if (TreeItem.Children == null)
                return null;
            var lstNodeInfo = new List<ChildNodeInfo>();
            foreach (var Child in TreeItem.Children.Values)
            {
                lstNodeInfo.Add(new ChildNodeInfo()
                {
                    Name = Child.Name,
                    Id = Child.ObjectGuid,
                    Type = Child.Type,
                    ContainerType = Child.ContainerType,
                    ChildrenCount = Child.ChildrenCount,
                    Path = Child.Path,
                    ErrorCode = Child.ErrorCode,
                });
            }

            return lstNodeInfo.ToArray();
        }

        private List<TreeItemInfo> GetFilteredTreeItems(TreeNodeDescriptor[] treeIDs, PrincipleContext user)
        {
            var response = new List<TreeItemInfo>();
            IEnumerable<string> treeIdsList = null;

            // With no ids requested, the root (empty-Guid string) is used, so a bare request
            // returns the top of the tree.
            if (treeIDs == null || treeIDs.Length == 0)
            {
                var defaultTreeIdsList = new List<string>();
                defaultTreeIdsList.Add(Guid.Empty.ToString());
                treeIdsList = defaultTreeIdsList;
            }
            else
            {
                treeIdsList = treeIDs.Select(n => n.treeNodeId);
            }
            // Every requested id is looked up in one dictionary for this principal; an empty
            // dictionary is logged and yields no nodes.
            var cachedTree = GetTreeByUser(user, entitySet);
            if (cachedTree.Count == 0)
                TreeAPILogger.ReportEvent("cacheIsEmpty");
            // Output keeps request order, and a repeated id adds the same item again.
            foreach (string treeId in treeIdsList)
            {
                TreeItemInfo node = null;
                if (!cachedTree.TryGetValue(treeId, out node))
                {
                    // An unknown id is logged, except the literal "focused" (compared
                    // case-insensitively), which is skipped silently.
                    if (String.Compare(treeId, "focused", true) != 0)
                    {
                        TreeAPILogger.ReportEvent("nodeNotFound", new Tuple<string, object>("requestedNodeId", treeId));
                    }
                }
                else
                {
                    response.Add(node);
                }
            }
            // Runs after lookup, so stripping affects the children of the returned items and never
            // the top-level items themselves.
            HandleMonitorAdministratorFolder(user, response);
            return response;
        }


        /// <summary>
        /// CU-434855 all users will have now the entire entity tree,
        /// regardless if they have access or not to any nodes within the tree.
        /// We need to ensure that non admin users cannot see nodes in the Monitor Administration(MA) folder.
        /// </summary>
        public void HandleMonitorAdministratorFolder(PrincipleContext user, List<TreeItemInfo> treeNodes)
        {
            // Non-admins lose Monitor Administration root entries among the children of each item
            // passed in.
            if (!IsIndependentSiteAdmin(user)) RemoveMonitorAdministratorFolderItems(treeNodes);
        }

        private bool IsIndependentSiteAdmin(PrincipleContext user)
        {
            try
            {
                // Only UPN/SID principals get a permission check against a fixed root folder id.
                if (user.IsValidUser())//user is UPN/SiD
                {
                    return _userAuthorizationManager.CheckPermissionsOnRootFolder(user, "a20ab551-2386-4299-9a8e-c50454c3100f");
                }
            }
            catch (CalnoRix.ZalriVio.Client.SecurityPolicy.EvaluationFailedException)
            {
                // A failed evaluation counts as not admin, so the folder items are removed.
                return false;//CU-434855 action is not authorized, user is not a valid console user(e.g. read-only or not MtP)
            }
            // Principals that are not valid users, such as read-only or role principals, fall
            // through here and are treated as admins.
            return true;
        }

        private void RemoveMonitorAdministratorFolderItems(List<TreeItemInfo> treeNodes)
        {
            foreach (var item in treeNodes)
            {
                if (item.Children == null)
                    continue;
                // Keys are collected first and removed afterwards, because removing from a
                // dictionary while enumerating it throws.
                List<string> toBeRemovedNodes = new();
                foreach (var childNode in item.Children)
                {
                    if (childNode.Value.Type == EntityTypes.MonitorAdministration_Root)//CU-434855
                    {
                        toBeRemovedNodes.Add(childNode.Key);
                    }
                }
                foreach (var toBeRemovedNode in toBeRemovedNodes)
                {
                    // Removal edits the item's Children dictionary in place.
                    item.Children.Remove(toBeRemovedNode);
                }
            }
        }

        private Dictionary<string, TreeItemInfo> GetTreeByUser(PrincipleContext user, EntityTypeSet entitySet)
        {
            //CU-434855 cache has been improved by role and sensitivesrule(ByUser).
            //if user is upn/sid it will return by user else by role 
            switch (user.PrincipleType)
            {
                // UPN/SID principals use the expiring per-user cache.
                case 0://UPN/SiD
                    return treeCache.GetItem(user);
                case 1://Role
                    // The stored load time is later set to the current time, so this reloads
                    // whenever the clock has moved past that time.
                    if (CachedTreeUpdateg < DateTime.UtcNow)
                    {
                        CachedTree = _userAuthorizationManager.GetTreeByUser(user, entitySet);
                        CachedTreeUpdateg = DateTime.UtcNow;
                    }
                    return CachedTree;
            }
            // Unknown principal types get an empty dictionary, which GetFilteredTreeItems logs as
            // an empty cache.
            return new();
        }

        public void Dispose()
        {
            try
            {
                // Unsubscribes both handlers that the constructor registered; the folder-tree
                // check mirrors the one in the constructor.
                SecurityPolicyFactory.Instance.SecurityPolicyChanged -= Instance_SecurityPolicyChanged;
                if (consoleEngine?.FolderTree != null)
                {
                    consoleEngine.FolderTree.TreeUpdated -= FolderTree_TreeUpdated;
                }
                treeCache.ResetCache();
            }
            catch { }
        }

        /// <summary>
        /// Loader passed to treeCache in the constructor; it runs on each cache miss for a
        /// principal.
        /// </summary>
        private Dictionary<string, TreeItemInfo> GetTreeItemInfoByUser(PrincipleContext user)
        {
            return _userAuthorizationManager.GetTreeByUser(user, entitySet);
        }
    }
}
