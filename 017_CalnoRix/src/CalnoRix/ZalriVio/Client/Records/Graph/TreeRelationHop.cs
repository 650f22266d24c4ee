/*
 * Base for relation hops that move through the repository folder tree. It keeps the tree and the
 * cluster controller and finds the node that holds the folder aggregation role. It decides whether
 * a record lies inside a data source boundary by climbing parents until it finds an extension
 * connection.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Security;
using CalnoRix.ZalriVio.Client.Utils;
using CalnoRix.ZalriVio.Schema;
using System.Net.NetworkInformation;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

// ReSharper disable PossibleNullReferenceException

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public abstract class TreeRelationHop : RemoteRelationHop
    {
        protected IRepositoryTree tree;

        public TreeRelationHop(IRepositoryTree tree, IClusterController controller)
        {
            this.tree = tree;
            this.Controller = controller;
        }

        protected static readonly int FolderAggRoleCode = 1;

        protected string GetFolderAggNode()
        {
            // Returns null when the controller finds no node with the FolderAggregation role.
            return this.Controller.FindSingleRole(eRole.FolderAggregation)?.ID;
        }

        protected bool IsInDataSourceBoundary(paFolderRecord localParent)
        {
            return this.FindExtensionConnection(localParent) != null;
        }

        /// <summary>
        /// Climbs the tree. A record that is itself an extension connection is returned, and
        /// repository records and NetScaler connections defer to their Parent. Any other type,
        /// including a null parent, ends the climb with null.
        /// </summary>
        protected IExtensionConnectionRecord FindExtensionConnection(paRecord record)
        {
            if (record is IExtensionConnectionRecord extCon)
            {
                return extCon;
            }

            if (record is paRepositoryRecord repoRec)
            {
                return FindExtensionConnection(repoRec.Parent);
            }

            if (record is paNetScalerConnection lbCon)
            {
                return FindExtensionConnection(lbCon.Parent);
            }

            return null;
        }

        protected paFolderRecord GetLocalParentRecord(paRecord current)
        {
            // Only repository records yield a parent here; for every other record the method
            // returns null.
            if (current is paRepositoryRecord repoRec)
            {
                return repoRec.Parent;
            }

            var path = current.sFolderPath;
            if (!string.IsNullOrEmpty(path))
            {
                var folder = this.tree.FindRecordByPath(path);
            }

            return null;
        }
    }
}
