/*
 * Keeps one holder of a role per site, with each site tracked by a RolePerSiteHelper in a
 * case-insensitive dictionary keyed by lower-case site id. ActivateRole gives the role to the node
 * when the site has none. If the node already holds it, ActivateRole applies it again and moves it
 * elsewhere on failure; otherwise it removes the node's assignment and keeps the node as a
 * candidate. DeActivateRole clears the holder and hands the role to the candidate with the most
 * spare capacity.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class SingleRolePerSiteAssigner : BaseRoleAssinger
    {
        protected MonitorCluster _cluster;
        protected IMonitorsConfigurationListener _monitorsConfigurationListener;
        protected Dictionary<string, RolePerSiteHelper> _sitesDictionary;
        protected eRole _role;
        protected IRoleManager _roleManager;
        protected IRecordsDB _recordsDB;

        /// <summary>
        /// C# lock is re-entrant on one thread, and the nested calls need this: ActivateRole can
        /// call DeActivateRole, which calls AssignNewNodeEligibleForRole, which calls ActivateRole
        /// again, all while holding this lock.
        /// </summary>
        protected object _lock = new object();

        public SingleRolePerSiteAssigner(IRoleManager roleManager, MonitorCluster cluster, eRole role, IMonitorsConfigurationListener monitorsConfigurationListener) : base(roleManager, role)
        {
            _roleManager = roleManager;
            _monitorsConfigurationListener = monitorsConfigurationListener;
            _cluster = cluster;
            _sitesDictionary = new Dictionary<string, RolePerSiteHelper>(StringComparer.InvariantCultureIgnoreCase);
            _role = role;

            _recordsDB = _cluster.DBCatalog["Coordinator"];
        }

        /// <summary>
        /// Builds a helper for each configured site; a site id listed twice keeps the helper built
        /// last.
        /// </summary>
        protected override void OnStart()
        {
            // Init sites:
            _monitorsConfigurationListener.GetSites().Select(c => new RolePerSiteHelper(c.SiteId.ToLower(), _role, _roleManager, _recordsDB)).ForEach(c => { _sitesDictionary[c.SiteId] = c; });
        }

        public override bool DeActivateRole(NodeDataAccessor node)
        {
            var nodeId = node.Id;
            var siteId = node.SiteId.ToLower();

            if (!_sitesDictionary.ContainsKey(siteId)) return false;

            lock (_lock)
            {
                // Only the current holder triggers a hand-over; any other node gives false.
                if (_sitesDictionary[siteId].AssignedNodeId == nodeId)
                {
                    _sitesDictionary[siteId].DeactivateNode(node);
                    // The value returned is the result of choosing a replacement, not of
                    // base.DeActivateRole.
                    bool result = base.DeActivateRole(node);

                    // Assign the best monitor manager available
                    return AssignNewNodeEligibleForRole(siteId);
                }
            }

            return false;
        }

        private bool AssignNewNodeEligibleForRole(string siteId)
        {
            lock (_lock)
            {
                // Candidates come in order of most spare capacity. The first id still in the
                // cluster gets ActivateRole, which takes the no-holder path because the holder was
                // just cleared, and true is returned whatever ActivateRole reports. If no
                // candidate is in the cluster, the result is false.
                foreach (var nodeId in _sitesDictionary[siteId].GetOrderedPotentialNodesByAvailability(_cluster))
                {
                    ClusterNode selectedNodeForMoveRoleOfManager = _cluster.GetNode(nodeId);
                    if (selectedNodeForMoveRoleOfManager != null)
                    {
                        ActivateRole(new NodeDataAccessor(selectedNodeForMoveRoleOfManager.NodeRecord));
                        return true;
                    }
                }
            }

            return false;
        }

        public override bool ActivateRole(NodeDataAccessor node)
        {
            lock (_lock)
            {
                var siteId = node.SiteId.ToLower();

                // A helper built here for a site not seen before reads any existing assignment for
                // that site from the records DB.
                if (!_sitesDictionary.ContainsKey(siteId))
                    _sitesDictionary.Add(siteId, new RolePerSiteHelper(siteId, _role, _roleManager, _recordsDB));

                var currentSelectedNode = _sitesDictionary[siteId];

                if (string.IsNullOrEmpty(currentSelectedNode.AssignedNodeId))
                {
                    // No node assigned for role
                    if (base.AssignRoleCore(node))
                    {
                        currentSelectedNode.ActivateNode(node);
                        return true;
                    }

                    return false;
                }
                else
                {
                    // The node already holds the role, so the assignment is applied again; if that
                    // succeeds, control reaches the final return false.
                    if (currentSelectedNode.AssignedNodeId.Equals(node.Id))
                    {
                        // Assigning same role. Might need to failover
                        if (!base.AssignRoleCore(node))
                        {
                            // Let's reassign other node
                            bool deactivateResult = this.DeActivateRole(node);

                            // DeActivateRole has already removed this node from the candidates, so
                            // it cannot be chosen again here.
                            return AssignNewNodeEligibleForRole(siteId);
                        }
                    }
                    else
                    {
                        // Another node holds the role, so this node's assignment is removed and
                        // the node is kept as a candidate for a later hand-over.
                        this.RemoveRoleAssignmentCore(node);
                        _sitesDictionary[siteId].AddNodeToPotentialNodesForRole(node);

                        return false;
                    }

                    return false;
                }
            }
        }
    }
}
