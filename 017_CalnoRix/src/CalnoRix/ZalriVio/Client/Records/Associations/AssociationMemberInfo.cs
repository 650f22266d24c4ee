/*
 * Describes a record's place in an index link and, optionally, the record on another node it is
 * paired with. IndexMemberInfo carries the local LinkId, RecordId, Value, NodeId and Order, plus
 * the Remote fields. ExternalMatchInfo builds a pair from a local and a remote member and adds
 * value equality, so pairs can be compared or deduplicated in hashed collections.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
	[DataContract]
	[ProtoContract]
    public class ExternalMatchInfo : IndexMemberInfo, IEquatable<ExternalMatchInfo>
    {
        public ExternalMatchInfo() { }

        /// <summary>
        /// The base copy supplies the local fields. The remote member's NodeId, RecordId and Order
        /// become RemoteNode, RemoteRecord and RemoteOrder.
        /// </summary>
        public ExternalMatchInfo(IndexMemberInfo local, IndexMemberInfo remote) : base(local) {
            RemoteNode = remote.NodeId;
            RemoteRecord = remote.RecordId;
            RemoteOrder = remote.Order;            
        }
        
        /// <summary>
        /// RecordId, LinkId, RemoteNode and RemoteRecord are compared ignoring case, and
        /// RemoteOrder exactly. Value, NodeId and Order are not compared, so pairs that differ only
        /// there are equal.
        /// </summary>
        public bool Equals(ExternalMatchInfo other) {
            if( other == null )
                return false;

            if( string.Compare(other.RecordId, RecordId, true) != 0 )
                return false;

            if( string.Compare(other.RemoteRecord, RemoteRecord, true) != 0 )
                return false;

            if( other.RemoteOrder != RemoteOrder )
                return false;

            if( string.Compare(other.LinkId, LinkId, true) != 0 )
                return false;

            if( string.Compare(other.RemoteNode, RemoteNode, true) != 0 )
                return false;

            return true;
        }                

        /// <summary>
        /// Hashes the same five fields that Equals compares.
        /// </summary>
        public override int GetHashCode() {
            return
                HashBuilder.Start
                .AddItem(RecordId)
                .AddItem(LinkId)
                .AddItem(RemoteNode)
                .AddItem(RemoteRecord)
                .AddItem(RemoteOrder)
                .Hash;
        }

        public override bool Equals(object obj) {
            return Equals(obj as ExternalMatchInfo);
        }
    }

    [DataContract]
	[ProtoContract]
	[ProtoInclude(11, typeof(ExternalMatchInfo))]	
    public class IndexMemberInfo
    {
		
        public IndexMemberInfo() { }

        public IndexMemberInfo(IndexMemberInfo other) {
            LinkId = other.LinkId;
            RecordId = other.RecordId;
            Value = other.Value;
            NodeId = other.NodeId;
            Order = other.Order;
        }

        [DataMember]
		[ProtoMember(1)]
        public string LinkId { get; set; }

        [DataMember]
		[ProtoMember(2)]
        public string RecordId { get; set; }

        [DataMember]
		[ProtoMember(3)]
        public string Value { get; set; }

        [DataMember]
		[ProtoMember(4)]
        public string NodeId { get; set; }

        [DataMember]
		[ProtoMember(5)]
        public int Order { get; set; }

        [DataMember]
		[ProtoMember(6)]
        public string RemoteNode { get; set; }

        [DataMember]
		[ProtoMember(7)]
        public string RemoteRecord { get; set; }

        [DataMember]
		[ProtoMember(8)]
        public int RemoteOrder { get; set; }

        /// <summary>
        /// With reset true, clears the Remote fields and ignores matchingRecord, which may then be
        /// null. Otherwise it copies that record's Remote fields, not its NodeId or RecordId.
        /// </summary>
        internal void AssignRemote(IndexMemberInfo matchingRecord, bool reset = false) {
            if (reset) {
                this.RemoteNode = this.RemoteRecord = null;
                this.RemoteOrder = 0;
            }
            else {
                this.RemoteNode = matchingRecord.RemoteNode;
                this.RemoteRecord = matchingRecord.RemoteRecord;
                this.RemoteOrder = matchingRecord.RemoteOrder;
            }
        }

        /// <summary>
        /// Uses case-sensitive == rather than the case-insensitive compare of Equals. With
        /// RemoteRecord "R1" and RemoteNode "N2", other matches only with RecordId "R1" and NodeId
        /// "N2".
        /// </summary>
        public bool IsRemoteMatchFor(IndexMemberInfo other) {
            if (other == null || other.RecordId != RemoteRecord || other.NodeId != RemoteNode) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when a remote node is set and differs from this member's own NodeId, as with NodeId
        /// "N1" and RemoteNode "N2".
        /// </summary>
        public bool HasRemoteNotation() {
            return RemoteNode != null && RemoteNode != NodeId;
        }
    }
}
