/*
 * Request and response records for a demote operation on associations, with each field tagged for
 * both DataContract and protobuf serialization; the response can list every node involved.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [DataContract]
    [ProtoContract]
    public class DemoteAssociationRequest : AssociationBaseRequest
    {
        [DataMember, ProtoMember(1)] public override TransactionInfo TransactionInfo { get; set; }
        [DataMember, ProtoMember(2)] public AssociationIdInfo LSA { get; set; }
        [DataMember, ProtoMember(3)] public AssociationIdInfo MSA { get; set; }
    }

    [DataContract]
    [ProtoContract]
    public class DemoteAssociationResponse : AssociationBaseResponse
    {
        [DataMember, ProtoMember(5)] public string[] DeletegedNodes { get; set; }

        /// <summary>
        /// Yields NodeId first, but only when Failure is false, then each entry of DeletegedNodes;
        /// a null array adds nothing. Example: Failure false, NodeId "n1", DeletegedNodes
        /// ["n2","n3"] gives n1, n2, n3.
        /// </summary>
        public IEnumerable<string> GetParticipatingNodes()
        {
            if (!Failure)
                yield return NodeId;

            if (DeletegedNodes == null)
                yield break;

            foreach (var nodeId in DeletegedNodes)
                yield return nodeId;
        }
    }
}
