/*
 * Finds the parent folder of a record for an upward traversal. The parent goes into the local list
 * when it lies within a data source boundary; otherwise it is added as a remote folder reference
 * addressed to the folder aggregation node.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Security;
using CalnoRix.ZalriVio.Client.Utils;
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

// ReSharper disable PossibleNullReferenceException

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public class UpTheTreeRelationHop : TreeRelationHop
    {
        public UpTheTreeRelationHop(IRepositoryTree tree, IClusterController controller) : base(tree, controller)
        {
        }

        protected override void GetRelatedRecords(paRecord current, List<paRecord> local, List<EntityInstanceId> remote)
        {
            var parentRecord = this.GetLocalParentRecord(current);
            if (parentRecord == null)
            {
                // When there is no parent, such as for a non-repository record, nothing is added
                // to either list.
                return;
            }

            if (this.IsInDataSourceBoundary(parentRecord))
            {
                local.Add(parentRecord);
            }
            else
            {
                // NodeId may be null when no node holds the FolderAggregation role.
                remote.Add(new EntityInstanceId()
                {
                    TableName = "Folders",
                    Id = parentRecord.ID,
                    NodeId = this.GetFolderAggNode(),
                });
            }
        }
    }
}
