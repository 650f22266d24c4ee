/*
 * Describes one link change. A byte code from the constants below selects the kind of change, and
 * the event carries the affected index items and the owner association ids.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [DataContract, ProtoContract]
    public class LinkEvent
    {
        public const byte AddType = 1;
        public const byte RemoveType = 2;
        public const byte UpdateType = 3;
        public const byte ConnectType = 4;
        public const byte NodeConnect = 5;
        public const byte NodeDisconnect = 6;
        public const byte NodeConnecting = 7;

        [DataMember, ProtoMember(1)]
        public byte EventType { get; set; }
        // a shoot of items
        [DataMember, ProtoMember(2)]
        public IndexMemberInfo[] Items { get; set; }

        [DataMember, ProtoMember(3)]
        public AssociationIdInfo[] OwnerMembers { get; set; }

        public LinkEvent()
        {
        }
        /// <summary>
        /// Reads the link id from the first item only. Items must be non-null and hold at least one
        /// element.
        /// </summary>
        public string GetLinkId()
        {
            return Items[0].LinkId;
        }
        /// <summary>
        /// This constructor leaves OwnerMembers null. Only the type and items are set.
        /// </summary>
        public LinkEvent(byte type, params IndexMemberInfo[] items)
        {
            EventType = type;
            Items = items; 
        }
    }
}
