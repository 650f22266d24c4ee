/*
 * Grants the CitrixIncidentManager role to a node only when the repository tree configuration
 * holds at least one XA or XD site, and moves the role as that configuration changes. Every node
 * that asks for the role is remembered, even when the request is refused. When the folder tree
 * changes, the handler checks the configuration again. It then either activates the remembered
 * nodes, if no node holds the role, or deactivates the node that does. All three entry points
 * share one lock, so changes to the set and calls to the base role methods never interleave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class CitrixIncidentManagerRoleAssigner : SingleRoleAssigner
    {
        private readonly ITreeItemUpdateDispatcher _treeItemUpdateDispatcher;
        private readonly IMonitorCluster _cluster;
        private readonly IInformationSourceEngine _informationSourceEngine;
        private readonly object _lock = new object();
        /// <summary>
        /// Ids of nodes that asked for the role, compared without regard to case; a refused node
        /// stays here so a later folder tree update can activate it.
        /// </summary>
        private readonly HashSet<string> _xdNodeIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public CitrixIncidentManagerRoleAssigner(
            ITreeItemUpdateDispatcher treeItemUpdateDispatcher,
            IRoleManager roleManager,
            MonitorCluster cluster,
            IInformationSourceEngine informationSourceEngine) :
            base(roleManager, cluster, eRole.CitrixIncidentManager)
        {
            _treeItemUpdateDispatcher = treeItemUpdateDispatcher ?? throw new ArgumentNullException(nameof(treeItemUpdateDispatcher));
            _cluster = cluster ?? throw new ArgumentNullException(nameof(cluster));
            _informationSourceEngine = informationSourceEngine ?? throw new ArgumentNullException(nameof(informationSourceEngine));
            IsPersistAssignment = true;
            // From this point on, every folder tree change runs FolderTreeUpdated and re-evaluates
            // the assignment.
            _treeItemUpdateDispatcher.FolderTreeUpdated += FolderTreeUpdated;
        }

        private static readonly ILog Log = LogManager.GetLogger(nameof(CitrixIncidentManagerRoleAssigner));

        public override bool ActivateRole(NodeDataAccessor node)
        {
            lock (_lock)
            {
                // The node is recorded before the connection check so that a refusal is still
                // remembered; adding the same id twice changes nothing.
                _xdNodeIds.Add(node.Id);
                var isConnected = HasCitrixConnections();
                // A null result (no tree configuration loaded) does not equal true, so it refuses
                // the role just as false does.
                if (isConnected != true)
                {
                    Log.Debug($"Skipping activation of Citrix Incident Manager role for node {node.Name} because Citrix connections are missing");
                    return false;
                }

                return base.ActivateRole(node);
            }
        }

        public override bool DeActivateRole(NodeDataAccessor node)
        {
            lock (_lock)
            {
                // Dropping the id keeps later folder tree updates from activating the role on this
                // node again.
                _xdNodeIds.Remove(node.Id);
                return base.DeActivateRole(node);
            }
        }

        private void FolderTreeUpdated(object _, FolderTreeUpdatedEventArgs __)
        {
            lock (_lock)
            {
                var hasCitrixConnections = HasCitrixConnections();
                // A null result goes to the else branch, so losing the configuration deactivates
                // the role just as losing the last Citrix site does.
                if (hasCitrixConnections == true)
                {
                    // Nodes are activated only when no node currently holds the role.
                    if (string.IsNullOrEmpty(assignedNode))
                    {
                        if (_xdNodeIds.Any())
                        {
                            Log.Info("Activating Citrix Incident Manager role because Citrix connection was added");
                            // Each remembered node goes straight to base.ActivateRole, because the
                            // connection check has already passed; ids the cluster no longer knows
                            // are skipped.
                            foreach (var nodeId in _xdNodeIds)
                            {
                                var xdNode = _cluster.GetNode(nodeId);
                                if (xdNode != null)
                                {
                                    base.ActivateRole(new NodeDataAccessor(xdNode.NodeRecord));
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(assignedNode))
                    {
                        Log.Info("Deactivating Citrix Incident Manager role because Citrix connection was deleted");
                        // The holder is looked up by id; if the cluster no longer has that node,
                        // nothing is deactivated.
                        var node = _cluster.GetNode(assignedNode);
                        if (node != null)
                        {
                            var result = base.DeActivateRole(new NodeDataAccessor(node.NodeRecord));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no tree configuration is available, true when any site's folder type
        /// is XA or XD, and false otherwise, including when there are no sites.
        /// </summary>
        private bool? HasCitrixConnections()
        {
            var citrix = _informationSourceEngine.RepositoryTree.GetTreeConfiguration();
            if (citrix == null)
            {
                return null;
            }

            return citrix.XDSites.Values.Any(t => t.eXDFolderTypes == ExtensionTypes.XA || t.eXDFolderTypes == ExtensionTypes.XD);
        }
    }
}
