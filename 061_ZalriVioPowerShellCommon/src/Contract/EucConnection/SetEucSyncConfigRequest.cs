/*
 * Partially changes the sync settings of the object named by ObjectGuid. Every setting is
 * nullable, so a caller sends only the values it wants to set, and null stays distinct from false
 * or 0.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EucConnection
{
    [DataContract][ProtoContract]
    public class SetEucSyncConfigRequest
    {
        [DataMember][ProtoMember(1)]
        public string ObjectGuid { get; set; }

        [DataMember][ProtoMember(2)]
        public bool? Enabled { get; set; }

        [DataMember][ProtoMember(3)]
        public int? Interval { get; set; }

        [DataMember][ProtoMember(4)]
        public bool? IncludeExistingComputers { get; set; }

        [DataMember][ProtoMember(5)]
        public int? DeleteWhenNotAvailableMoreThan { get; set; }
    }
}
