/*
 * Declares the per-node association state as contracts that both DataContractSerializer and
 * protobuf-net can serialize. Each node has an id, its record-to-association and remote
 * association-to-record links, and counts for each remote node.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [DataContract]
    [ProtoContract]
    public class AssociationNodeStateInfo
    {
        /// <summary>
        /// ProtoMember numbers are the protobuf field tags, and renumbering them makes earlier
        /// serialized data decode into the wrong fields.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string NodeId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public RelatedMemberInfo[] RecordsToAssociations { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public RelatedMemberInfo[] RemoteAssociationsToRecords { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public RemoteNodeStat[] RemoteNodesStats { get; set; }
    }

    [DataContract]
    [ProtoContract]
    public class RelatedMemberInfo
    {
        [DataMember]
        [ProtoMember(1)]
        public string Key { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public AssociationIdInfo[] Related { get; set; }
    }

    [DataContract]
    [ProtoContract]
    public class RemoteNodeStat
    {
        [DataMember]
        [ProtoMember(1)]
        public string Key { get; set; }

        /// <summary>
        /// Key names the remote node that these incoming, outgoing and buffer-size counts belong
        /// to.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public int Incomming { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public int Outgoing { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public int BufferSize { get; set; }
    }
}
