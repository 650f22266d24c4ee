/*
 * WCF contract for partitions and the records in them. It looks up the partition for a record,
 * removes or moves records, and deallocates, moves or assigns partitions.
 */
using ProtoBuf.ServiceModel;
using System.ServiceModel;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface IManagePartitionsService : IPowershellService
    {
        /// <summary>
        /// ProtoBehavior makes this one operation use protobuf-net serialization; both filter
        /// arguments default to null.
        /// </summary>
        [OperationContract]
        [ProtoBehavior]
        PartitionDetailsResponse GetPartitionToRecord(string byNodeId = null, string byItemType = null);

        /// <summary>
        /// Each bool operation reports success in its result and puts its failure text in the out
        /// errMsg, so read errMsg when the result is false.
        /// </summary>
        [OperationContract]
        bool RemoveRecord(string recordId, out string errMsg);

        [OperationContract]
        bool MoveRecord(string recordId, string targetNodeId, out string errMsg);

        [OperationContract]
        bool DeallocatePartition(int partitionId, out string errMsg);

        [OperationContract]
        bool MovePartition(int partitionId, string nodeId, out string errMsg);

        [OperationContract]
        bool AssignPartition(int partitionId, string targetNode, out string errMsg);
    }
}
