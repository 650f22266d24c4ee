using CalnoRix.ZalriVio.Client.Records.Graph;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class ICAShadowDataActionOutputResult : ActionOutputResult
    {
        public ICAShadowDataActionOutputResult()
            : base()
        {
        }

#if geniedebug
        [ProtoBuf.ProtoMember(1), System.Runtime.Serialization.DataMember]
#endif
        public string sessionType { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(2), System.Runtime.Serialization.DataMember]
#endif
        public string osVersion { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(3), System.Runtime.Serialization.DataMember]
#endif
        public string fileContent { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(4), System.Runtime.Serialization.DataMember]
#endif
        public string machineFQDN { get; set; }
    }
}
