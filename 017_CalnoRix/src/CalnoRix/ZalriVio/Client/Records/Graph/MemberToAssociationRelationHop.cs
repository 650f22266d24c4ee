/*
 * Maps a record to the association entity that owns it and reports that owner only as a remote
 * EntityInstanceId, never as a local record, so RemoteRelationHop.TraverseAsync always routes it
 * through the cluster. The association node is looked up once through the manager and then cached
 * for later calls.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{

    public class MemberToAssociationRelationHop : RemoteRelationHop
    {
        private IAssociationNodeManager _manager;
        /// <summary>
        /// Cached association node; it stays null until a lookup runs with a non-empty local node
        /// id.
        /// </summary>
        private IAssociationNode _node;
        private NamedAssociationDescriptor _assocDescriptor;
        public MemberToAssociationRelationHop(IClusterController controller, IAssociationNodeManager manager, NamedAssociationDescriptor assocDescriptor) {
            this.Controller = controller;
            this._manager = manager;
            this._assocDescriptor = assocDescriptor;
        }

        
        protected override void GetRelatedRecords(paRecord current, List<paRecord> local, List<EntityInstanceId> remote) {
            remote.AddRange(GetRemoteRelatedRecords(current));
            
        }

        /// <summary>
        /// This is an iterator, so the lookup runs only when AddRange enumerates it, and it yields
        /// zero or one id.
        /// </summary>
        protected IEnumerable<EntityInstanceId> GetRemoteRelatedRecords(paRecord current)
        {
            var id = new AssociationIdInfo() {Id = current.ID};
            var manager = _node;
            if (manager == null)
            {
                var nodeId = _manager.GetLocalNodeId();
                if (string.IsNullOrEmpty(nodeId)) {
                    yield break;
                }
                manager = _manager.GetAssociationNode(nodeId,_assocDescriptor);
                _node = manager;
            }

            var owner = _node.GetMemberOwner(id);
            // A missing owner or an owner with negative Flags yields nothing.
            if (owner == null || owner.Flags < 0)
            {
                yield break;
            }

            yield return new EntityInstanceId()
            {
                Id = owner.Id,
                TableName = _assocDescriptor.Name,
                NodeId = owner.NodeId,
            };
        }
    }
}
