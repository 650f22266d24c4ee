/*
 * Holds an association entry's id, owning node, position and flag bits as a serializable record.
 * It is filled directly or from an AssociationMemberInfo, whose Index becomes Order and whose
 * AssociationMask becomes Flags.
 */
using ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Linq;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    /// <summary>
    /// Each property has both DataContract and protobuf attributes, so ProtoMember numbers 1 to 4
    /// fix the binary layout and must stay stable for stored or exchanged data.
    /// </summary>
    [DataContract]
	[ProtoContract]
    public class AssociationIdInfo
    {
        private int _Order;
        private string _Id;
        private string _NodeId;
        private int _Flags;

        public AssociationIdInfo() {}

        public AssociationIdInfo(string id, int order, string node) {
            Id = id;
            Order = order;
            NodeId = node;
        }        

        public AssociationIdInfo(AssociationMemberInfo member) {
            Id = member.ID;
            NodeId = member.NodeId;
            Order = member.Index;
            Flags = member.AssociationMask;
        }

        [DataMember]
		[ProtoMember(1)]
        public int Order {
            get { return _Order; }
            set { _Order = value; }
        }

		[ProtoMember(2)]
        [DataMember]
        public string Id {
            get { return _Id; }
            set { _Id = value; }
        }

        [DataMember]
		[ProtoMember(3)]
        public string NodeId {
            get { return _NodeId; }
            set { _NodeId = value; }
        }

        [DataMember]
		[ProtoMember(4)]
        public int Flags {
            get { return _Flags; }
            set { _Flags = value; }
        }

        /// <summary>
        /// Copies all four values into a new instance. The three-argument constructor leaves Flags
        /// at 0, while this copy keeps it.
        /// </summary>
        public AssociationIdInfo Clone() {
            return new AssociationIdInfo() {
                Order = this.Order,
                Id = this.Id,
                NodeId = this.NodeId,
                Flags = this.Flags
            };
        }
    }
}
