/*
 * Keeps a role on a fixed fraction of the nodes in each site, rounded up and never below one while
 * the site has nodes. Activation, deactivation and site changes come in through the public
 * overrides, which resolve a lowercased site key and pass to internal methods that tests can call
 * directly. Each site has its own SiteAssignmentState, created lazily under a lock on the shared
 * dictionary and then locked on its own. After every add or remove the site is rebalanced. Surplus
 * roles are dropped at once, while missing roles are granted through AssignRoleCore after
 * DelayBeforeRoleAssignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Subclasses supply DesiredFractionPerSite and may override NodePriorityComparer to choose
    /// which nodes get the role first.
    /// </summary>
    public abstract class FractionPerSiteRoleAssigner : BaseRoleAssinger
    {
        private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.FractionPerSiteRoleAssigner");

        /// <summary>
        /// Site key for nodes whose site id is null or empty, so that they share one bucket.
        /// </summary>
        private const string RootSiteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";

        /// <summary>
        /// Keys are already lowercased before lookup, so the case-insensitive comparer only guards
        /// against keys that reach it some other way.
        /// </summary>
        private readonly Dictionary<string, SiteAssignmentState> assignmentData = new Dictionary<string, SiteAssignmentState>(StringComparer.InvariantCultureIgnoreCase);

        protected abstract float DesiredFractionPerSite { get; }

        internal IReadOnlyDictionary<string, SiteAssignmentState> SiteStates => assignmentData;

        private readonly IMonitorCluster _cluster;
        private readonly eRole _roleType;

        private readonly IComparer<NodeData> nodePriorityComparer = new UnorderedNodeComparer();

        /// <summary>
        /// Read each time a site's state is created, so an override applies to sites first seen
        /// after it takes effect.
        /// </summary>
        protected virtual IComparer<NodeData> NodePriorityComparer => nodePriorityComparer;

        private TimeSpan delayBeforeRoleAssignment = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Zero makes AssignRoleIfNeeded grant missing roles synchronously, on the caller's thread
        /// and under the caller's site lock.
        /// </summary>
        internal TimeSpan DelayBeforeRoleAssignment
        {
            get => delayBeforeRoleAssignment;
            set => delayBeforeRoleAssignment = value;
        }

        protected FractionPerSiteRoleAssigner(IRoleManager roleManager, IMonitorCluster cluster, eRole role) : base(roleManager, role)
        {
            _cluster = cluster ?? throw new ArgumentNullException(nameof(cluster));
            _roleType = role;
        }

        protected override void OnStart()
        {
            log.Info($"FractionPerSiteRoleAssigner({_roleType}): Starting ...");

            lock (assignmentData)
            {
                // Drops all per-site bookkeeping, so sites and nodes are rebuilt from later
                // activations.
                assignmentData.Clear();
            }
        }
        
        public override bool ActivateRole(NodeDataAccessor node)
        {
            string nodeSite = GetNodeSite(node);
            return ActivateNodeRole(
                nodeSite,
                node.Id,
                new NodeData(node, roleManager.TemplateActivator.GetRolesForTemplate(node.Template)));
        }

        /// <summary>
        /// With a nonzero delay, a node added here gets the role only later, so this returns false
        /// for it unless it already held the role.
        /// </summary>
        internal bool ActivateNodeRole(string siteId, string nodeId, NodeData node)
        {
            siteId = siteId.ToLower();

            log.Info($"FractionPerSiteRoleAssigner({_roleType}): Activating role for node {nodeId} from site {siteId} ...");

            var dataForSite = GetDataForSite(siteId);

            lock (dataForSite)
            {
                AddNodeToAssignmentData(dataForSite, siteId, nodeId, node);
                return dataForSite.IsAssigned(nodeId);
            }
        }

        public override bool DeActivateRole(NodeDataAccessor node)
        {
            string nodeSite = GetNodeSite(node);
            return DeactivateNodeRole(nodeSite, node.Id);
        }

        /// <summary>
        /// Returns whether the node held the role before removal. Removing it can rebalance the
        /// site and move the role to another node.
        /// </summary>
        internal bool DeactivateNodeRole(string siteId, string nodeId)
        {
            siteId = siteId.ToLower();

            log.Info($"FractionPerSiteRoleAssigner({_roleType}): Deactivating role for node {nodeId} from site {siteId} ...");

            var dataForSite = GetDataForSite(siteId);
            bool hasRole;
            lock (dataForSite)
            {
                hasRole = dataForSite.IsAssigned(nodeId);
                RemoveNodeFromAssignmentData(dataForSite, nodeId, siteId);
            }

            return hasRole;
        }

        public override void OnSiteChanged(NodeDataAccessor node, string oldSite)
        {
            base.OnSiteChanged(node, oldSite);
            HandleSiteChange(node.Id, oldSite, GetNodeSite(node),
                new NodeData(node, roleManager.TemplateActivator.GetRolesForTemplate(node.Template)));
        }

        internal void HandleSiteChange(string nodeId, string oldSite, string newSite, NodeData ndata)
        {
            // Treats a missing old site like GetNodeSite treats a missing site, so the node is
            // removed from the same bucket it was added to.
            if (string.IsNullOrEmpty(oldSite)) oldSite = RootSiteId.ToLower();

            if (string.Equals(oldSite, newSite, StringComparison.OrdinalIgnoreCase))
            {
                // no change ... 
                return;
            }

            log.Info($"FractionPerSiteRoleAssigner({_roleType}): Handling site change for for node {nodeId} from {oldSite} to {newSite} ...");

            // The two site locks are taken one after the other, never nested, so two site moves in
            // opposite directions cannot block each other.
            var dataForOldSite = GetDataForSite(oldSite);
            lock (dataForOldSite)
            {
                RemoveNodeFromAssignmentData(dataForOldSite, nodeId, oldSite);
            }

            var dataForNewSite = GetDataForSite(newSite);
            lock (dataForNewSite)
            {
                AddNodeToAssignmentData(dataForNewSite, newSite, nodeId, ndata);
            }
        }

        private void AddNodeToAssignmentData(SiteAssignmentState dataForSite, string siteId, string nodeId,
            NodeData node)
        {
            dataForSite.AddNode(nodeId, node);

            AssignRoleIfNeeded(dataForSite, siteId);
        }

        private void RemoveNodeFromAssignmentData(SiteAssignmentState dataForSite, string nodeId, string site)
        {
            // Removes the node first, so the rebalance below counts the site without it.
            dataForSite.RemoveNode(nodeId);

            RemoveRoleAssignment(dataForSite, nodeId);

            AssignRoleIfNeeded(dataForSite, site);
        }

        /// <summary>
        /// Calls RemoveRoleAssignmentCore only for nodes marked as holding the role, which keeps
        /// repeated removals from revoking twice.
        /// </summary>
        private void RemoveRoleAssignment(SiteAssignmentState dataForSite, string nodeId)
        {
            if (dataForSite.IsAssigned(nodeId))
            {
                RemoveRoleAssignmentCore(nodeId);
                dataForSite.MarkUnassigned(nodeId);
            }
        }

        private void AssignRoleIfNeeded(SiteAssignmentState dataForSite, string siteId)
        {
            // AllNodeNames returns a copy, so removing entries inside the loop is allowed. Nodes
            // the cluster no longer knows are only dropped from bookkeeping, and
            // RemoveRoleAssignmentCore is not called for them.
            foreach (var nodeId in dataForSite.AllNodeNames)
            {
                if (_cluster.GetNode(nodeId) == null)
                {
                    log.Info($"FractionPerSiteRoleAssigner({_roleType}): Removing obsolete node {nodeId}");
                    dataForSite.RemoveNode(nodeId);
                    dataForSite.MarkUnassigned(nodeId);
                }
            }

            if (dataForSite.DesiredCount > dataForSite.AssignedCount)
            {
                log.Debug($"FractionPerSiteRoleAssigner({_roleType}): Postponing assignment for {dataForSite.DesiredCount - dataForSite.AssignedCount} node(s) ...");
                if (DelayBeforeRoleAssignment != TimeSpan.Zero)
                {
                    // The task is not awaited. When it runs it takes the site lock again and
                    // recounts, so nodes added or removed during the delay are reflected.
                    Task task = Task.Run(async () =>
                    {
                        await Task.Delay(DelayBeforeRoleAssignment).ConfigureAwait(continueOnCapturedContext: false);
                        AssignNewRoles(dataForSite, siteId);
                    });
                }
                else
                {
                    AssignNewRoles(dataForSite, siteId);
                }
            }
            else if (dataForSite.AssignedCount > dataForSite.DesiredCount)
            {
                log.Debug($"FractionPerSiteRoleAssigner({_roleType}): Removing assignment for {dataForSite.AssignedCount - dataForSite.DesiredCount} node(s) ...");
                // ExcessNodeNames follows the set's enumeration order, not the priority comparer.
                // For example, with 3 assigned and 2 desired, one arbitrary holder loses the role.
                foreach (var nodeId in dataForSite.ExcessNodeNames)
                {
                    RemoveRoleAssignment(dataForSite, nodeId);
                }
            }

            log.Debug($"FractionPerSiteRoleAssigner({_roleType}): Assignment stats for site {siteId}: Assigned: {dataForSite.AssignedCount}, Desired: {dataForSite.DesiredCount}, Total: {dataForSite.TotalCount}");
        }

        private void AssignNewRoles(SiteAssignmentState data, string site)
        {
            lock (data)
            {
                // Walks candidates in priority order and rechecks the count on each pass. If
                // AssignRoleCore returns false, that node stays unassigned and the next one is
                // tried, so fewer than desired may end up assigned.
                foreach (var nodeId in data.UnassignedNodeNames)
                {
                    if (data.AssignedCount >= data.DesiredCount)
                        break;

                    if (AssignRoleCore(nodeId)) 
                    {
                        data.MarkAssigned(nodeId);
                    }
                }
            }

            log.Debug($"FractionPerSiteRoleAssigner({_roleType}): Assignment stats for site {site} after postpone adding: Assigned: {data.AssignedCount}, Desired: {data.DesiredCount}, Total: {data.TotalCount}");
        }

        /// <summary>
        /// Creates the state on first lookup with the current fraction and comparer. The returned
        /// object is then locked separately by the callers.
        /// </summary>
        SiteAssignmentState GetDataForSite(string siteId)
        {
            siteId = siteId.ToLower();
            lock (assignmentData)
            {
                if (!assignmentData.TryGetValue(siteId, out SiteAssignmentState value))
                {
                    value = new SiteAssignmentState(DesiredFractionPerSite, NodePriorityComparer);
                    assignmentData.Add(siteId, value);
                }

                return value;
            }
        }

        private static string GetNodeSite(NodeDataAccessor node)
        {
            if (string.IsNullOrEmpty(node.SiteId))
                return RootSiteId.ToLower();

            return node.SiteId.ToLower();
        }

        // This class contains all of the data for a one type of role
        // It contains the data for one site only.
        internal class SiteAssignmentState
        {
            private readonly float desiredFractionPerSite;

            private readonly IComparer<NodeData> nodePriorityComparer;

            public SiteAssignmentState(float desiredFractionPerSite, IComparer<NodeData> nodePriorityComparer)
            {
                this.desiredFractionPerSite = desiredFractionPerSite;
                this.nodePriorityComparer = nodePriorityComparer ?? throw new ArgumentNullException(nameof(nodePriorityComparer));
            }

            /// <summary>
            /// With fraction 0.25 and 5 nodes, ceil(1.25) gives 2. With fraction 0.25 and 2 nodes,
            /// ceil(0.5) gives 1. Any non-empty site needs at least 1, and an empty site needs 0.
            /// </summary>
            public int DesiredCount =>
                nodesDataMap.Any()
                    ? Math.Max((int) Math.Ceiling(desiredFractionPerSite * nodesDataMap.Count), 1)
                    : 0;

            public int AssignedCount => nodesCurrentlyWithRole.Count;

            public int TotalCount => nodesDataMap.Count;

            public IReadOnlyCollection<string> AllNodeNames => nodesDataMap.Keys.ToList();

            /// <summary>
            /// OrderBy is stable, so with the default comparer, which returns 0, candidates keep
            /// the dictionary's order. Except also removes duplicates.
            /// </summary>
            public IReadOnlyCollection<string> UnassignedNodeNames => nodesDataMap.OrderBy(kvp => kvp.Value, nodePriorityComparer).Select(kvp => kvp.Key).Except(nodesCurrentlyWithRole).ToList();

            /// <summary>
            /// Empty when AssignedCount is at or below DesiredCount, because Take with a count of
            /// zero or less yields nothing.
            /// </summary>
            public IReadOnlyCollection<string> ExcessNodeNames => nodesCurrentlyWithRole.Take(AssignedCount - DesiredCount).ToList();

            /// <summary>
            /// Holds only node ids marked through MarkAssigned. An id can stay here after
            /// RemoveNode until MarkUnassigned clears it.
            /// </summary>
            private readonly HashSet<string> nodesCurrentlyWithRole = new HashSet<string>();

            private readonly Dictionary<string, NodeData> nodesDataMap = new Dictionary<string, NodeData>();

            public void AddNode(string nodeId, NodeData data)
            {
                // The indexer replaces the data for an id that is already present, so adding the
                // same node twice keeps one entry.
                nodesDataMap[nodeId] = data;
            }

            public void RemoveNode(string nodeId)
            {
                var removed = nodesDataMap.Remove(nodeId);
            }

            public void MarkAssigned(string nodeId)
            {
                var added = nodesCurrentlyWithRole.Add(nodeId);
            }

            public void MarkUnassigned(string nodeId)
            {
                var removed = nodesCurrentlyWithRole.Remove(nodeId);
            }

            public bool IsAssigned(string nodeId)
            {
                return nodesCurrentlyWithRole.Contains(nodeId);
            }
        }

        /// <summary>
        /// Snapshot of a node's template and the roles that template allows, used as the value that
        /// priority comparers order.
        /// </summary>
        internal protected class NodeData
        {
            private readonly string _template;

            private readonly IReadOnlyCollection<eRole> _templateRoles;

            public NodeData(NodeDataAccessor nodeDataAccessor, IReadOnlyCollection<eRole> templateRoles)
            {
                _template = nodeDataAccessor.Template;
                _templateRoles = templateRoles;
            }

            public NodeData(string template, IReadOnlyCollection<eRole> templateRoles)
            {
                _template = template;
                _templateRoles = templateRoles;
            }

            public string Template => _template;
            public IReadOnlyCollection<eRole> TemplateRoles => _templateRoles;
        }

        /// <summary>
        /// Treats every pair as equal, so no node is preferred over another.
        /// </summary>
        private class UnorderedNodeComparer : IComparer<NodeData>
        {
            public int Compare(NodeData x, NodeData y)
            {
                // neutral ... all have the same weight ... 
                return 0;
            }
        }
    }
}
