/*
 * WCF contract of the cluster's node manager. Nodes register, send heartbeats, leave, query nodes
 * by role, run ConductOfflineMasterPole and request maintenance mode. The four operations marked
 * ProtoBehavior use protobuf-net on the wire. LeaveCluster and GetNodesByRole keep the default
 * data contract serializer, so their message types must suit that serializer.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Messages;
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.Records;
using System.Collections.Generic;
using System.ServiceModel;

namespace ZalriVio.ClusterMonitor.Shared.Interfaces
{
    [ServiceContract]
    public interface IClusterNodesManager
    {
        [OperationContract]
        void LeaveCluster(LeaveClusterData nodeState);
        [OperationContract]
        List<paRecord> GetNodesByRole(eRole role);
        [OperationContract]
        [ProtoBehavior]
        RegisterNodeResposnse RegisterNode(RequestRequestJoinClusterData request);
        [OperationContract]
        [ProtoBehavior]
        NodeMgrResponse ReportHeartbeat(HeartbeatRequest request);
        [ProtoBehavior]
        [OperationContract]
        OfflinePoleResult ConductOfflineMasterPole();
        [OperationContract]
        [ProtoBehavior]
        MaintananceResposnse EnterMaintenanceMode(MaintananceModeRequest request);

    }

}
