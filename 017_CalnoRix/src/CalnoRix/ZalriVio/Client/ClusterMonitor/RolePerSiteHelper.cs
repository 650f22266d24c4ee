/*
 * Tracks, for one site and one role, which node holds the role and which nodes could take it over.
 * The constructor seeds both from the records DB. ActivateNode, DeactivateNode and
 * AddNodeToPotentialNodesForRole then keep them current as SingleRolePerSiteAssigner moves the
 * role, and GetOrderedPotentialNodesByAvailability ranks the candidates by spare capacity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class RolePerSiteHelper
    {
        private string _siteId;
        private eRole _role;
        private string _assignedNodeId;
        private List<string> _potentialNodesForRole;
        private IRoleManager _roleManager;
        private IRecordsDB _RecordsDB;

        public RolePerSiteHelper(string siteId, eRole role, IRoleManager roleManager, IRecordsDB recordsDB)
        {
            // The site id is stored lower-case to match the lower-case keys the assigner uses; a
            // null siteId throws here.
            _siteId = siteId.ToLower();
            _role = role;
            _roleManager = roleManager;
            _potentialNodesForRole = new List<string>();
            _RecordsDB = recordsDB;

            // Collects, ignoring case, the name of every registered template whose roles include
            // this role.
            var supportedTemplates = _roleManager.TemplateActivator.GetRegisteredTemplates().Where(t => _roleManager.TemplateActivator.GetRolesForTemplate(t).Contains(_role)).ToHashSet(StringComparer.OrdinalIgnoreCase);
            // A node is a candidate when its template is in that set (a null template counts as
            // empty) and its site matches ignoring case; the Contains check keeps each id only
            // once.
            _RecordsDB.Query("Nodes").Select(nodeRecord => new NodeDataAccessor(nodeRecord)).Where(node => supportedTemplates.Contains(node.Template ?? string.Empty) && string.Equals(node.SiteId, _siteId, StringComparison.InvariantCultureIgnoreCase)).ForEach(node => { if (!_potentialNodesForRole.Contains(node.Id)) _potentialNodesForRole.Add(node.Id); });

            // If several assignment records match, the first one wins; if none match, the assigned
            // node stays null.
            var roleAssignmentRecord = _RecordsDB.Query("RoleAssignment").Select(roleRecord => new RoleDataAccessor(roleRecord)).Where(roleDataAccessor => string.Equals(roleDataAccessor.SiteId, _siteId, StringComparison.InvariantCultureIgnoreCase) && roleDataAccessor.Role == _role).FirstOrDefault();
            if (roleAssignmentRecord != null)
                _assignedNodeId = roleAssignmentRecord.NodeId;
        }

        public void DeactivateNode(NodeDataAccessor node)
        {
            if (this.AssignedNodeId == node.Id)
                this.AssignedNodeId = null;

            // Dropping the node from the candidates keeps it out of the next replacement choice.
            if (_potentialNodesForRole.Contains(node.Id))
                this._potentialNodesForRole.Remove(node.Id);
        }

        public void ActivateNode(NodeDataAccessor node)
        {
            // Only the holder changes; the node is not added to the candidate list.
            this.AssignedNodeId = node.Id;
        }

        public void AddNodeToPotentialNodesForRole(NodeDataAccessor node)
        {
            if (!_potentialNodesForRole.Contains(node.Id))
                _potentialNodesForRole.Add(node.Id);
        }

        public IEnumerable<string> GetOrderedPotentialNodesByAvailability(MonitorCluster cluster)
        {
            // Sorting is deferred until enumeration, and each key reads the node's current record
            // from the cluster. For example, capacity 10 with usage 4 (6 free) comes after
            // capacity 8 with usage 1 (7 free), and equal free amounts keep list order.
            return _potentialNodesForRole.OrderByDescending(n =>
            {
                var node = new NodeDataAccessor(cluster.GetNode(n).NodeRecord);
                return (node.Capacity - node.CurrentUsage);
            });
        }

        public string SiteId { get => _siteId; set => _siteId = value; }
        public string AssignedNodeId { get => _assignedNodeId; set => _assignedNodeId = value; }
    }
}
