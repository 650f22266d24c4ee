/*
 * Base class for finders that take a record and a requested entity type and return a
 * RemoteRelation that says which cluster node holds which related record ids. Each subclass
 * implements FindRemoteRelation. The helpers here reach the cluster controller and use it to get
 * the local node id, a data node service proxy, and the "ComputerView" association owner of a
 * record. InternalFindRemoteRelation is the shared path: it gets the records DB from the service
 * provider, finds the member info for an entity type, and turns it into a one-node, one-id
 * relation.
 */
using System;
using System.Collections.Generic;

using ZalriVio.ClusterMonitor.Shared.Interfaces;
using FolderTreeSync;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.RemoteRelations
{
    public abstract class RemoteRelationFinderAbs : IRemoteRelationLocator
    {
        public const String ObjectGuid = "ObjectGuid";
        public const String NodeObjectGuid = "NodeObjectGuid";

        /// <summary>
        /// Cache for Controller, filled on first successful lookup.
        /// </summary>
        private ClusterMonitor.NodesManager.IClusterController _controller = null;

        public abstract RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic);

        #region Protected helper properties


        protected IClusterController Controller
        {
            get
            {
                // Resolved lazily from ServiceDirector and cached. While the lookup yields null,
                // each access tries again.
                return _controller ?? (_controller = ServiceDirector.TryGetService<ClusterMonitor.NodesManager.IClusterController>());
            }
        }
        
        /// <summary>
        /// MonitorCluster and LocalID both go through Controller, so they need the cluster
        /// controller service to be registered.
        /// </summary>
        public MonitorCluster MonitorCluster => this.Controller.Cluster;
        
        public string LocalID => this.MonitorCluster.LocalNode.ID;

        public global::ZalriVio.ClusterMonitor.IDataNodeService GetIDataNodeService()
        {
            // Asks the cluster coordinator for a client named "DataNodeService". The method
            // returns null when no client comes back, and the client's proxy otherwise.
            IClient<global::ZalriVio.ClusterMonitor.IDataNodeService> dataNodeServiceClient = this.MonitorCluster.Coordinator.GetOrCreateClient<global::ZalriVio.ClusterMonitor.IDataNodeService>("DataNodeService", true);
            if (dataNodeServiceClient == null)
            {
                return null;
            }
            return dataNodeServiceClient.Proxy;
        }

        /// <summary>
        /// Uses the "ComputerView" association observer to find the association that owns this
        /// record on the local node. It then loads that association record and returns its member
        /// info for the table of MemberInfoEntityType. It returns null when the loaded record is
        /// not an AssociationRecord.
        /// </summary>
        protected AssociationMemberInfo GetAssociationMemberInfo(paRecord record, IRecordsDB db, eEntityType MemberInfoEntityType) 
        {
            bool x = db.AssociationManager.TryGetObserver("ComputerView", out IAssociationObserver ao);
            AssociationIdInfo associationIdInfo = (ao as IAssociationNode).GetMemberOwner(new AssociationIdInfo( record.ID ,0,this.LocalID));
            if (db.GetRecord("ComputerView",associationIdInfo.Id) is AssociationRecord assocRec)
            {
                return assocRec.GetMemberInfo(ZalriVioSchema.EntityTypeToTableName(MemberInfoEntityType));
            }
            return null;

        }

        /// <summary>
        /// Builds a relation from the association member of type outputEntityType. Without usable
        /// member info (no info, no member record or no node id), it returns an empty relation with
        /// the default type.
        /// </summary>
        protected RemoteRelation InternalFindRemoteRelation(paRecord record, eEntityType outputEntityType)
        {


            RemoteRelation remoteRelation = new RemoteRelation();
            Dictionary<string, List<string>> node2ids = new Dictionary<string, List<string>>();

            IRecordsDB recordsDB = (ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine).RecordsDB;

            AssociationMemberInfo memberInfo = GetAssociationMemberInfo(record, recordsDB, outputEntityType);

            if (memberInfo == null || memberInfo.Record == null || string.IsNullOrEmpty(memberInfo.NodeId))
            {
                return remoteRelation;
            }

            string id = memberInfo.ID;
            // The single entry maps the member's node id to the member's id, and the relation is
            // tagged with outputEntityType.
            node2ids.Add(memberInfo.NodeId, new List<string>());
            node2ids[memberInfo.NodeId].Add(memberInfo.ID);
            if (node2ids.Count > 0)
            {
                remoteRelation.Nodes2IDs = node2ids;
                remoteRelation.InputEntityType = outputEntityType;
            }

            return remoteRelation;
        }
        #endregion

    }


}
