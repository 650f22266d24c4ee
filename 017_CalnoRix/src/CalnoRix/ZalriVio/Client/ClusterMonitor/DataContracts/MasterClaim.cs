using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts
{
    /// <summary>
    /// A member's belief of which monitor is the cluster's master: granted at GrantTime, last
    /// validated at ValidationTime (both UTC ticks), online or offline (ValidationTypes), and in
    /// independent-sites mode the site it masters. Carried over WCF data contracts and
    /// protobuf-net; the ProtoMember numbers are the wire identity.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class MasterClaim
    {
        [DataMember]
        [ProtoMember(1)]
        public string MasterId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public long GrantTime { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public long ValidationTime { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public int ValidationType { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public string SiteId { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public bool IsIndependentSiteMode { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public long IsIndependentSiteModeSqn { get; set; }
    }
}
