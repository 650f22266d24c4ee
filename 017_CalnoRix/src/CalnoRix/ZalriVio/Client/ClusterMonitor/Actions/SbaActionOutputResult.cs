using CalnoRix.ZalriVio.Client.Records.Graph;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
#if geniedebug
    [ProtoBuf.ProtoContract, System.Runtime.Serialization.DataContract]
#endif
    public class SbaActionOutputResult : ActionOutputResult
    {
        public SbaActionOutputResult()
            : base()
        {
        }

#if geniedebug
        [ProtoBuf.ProtoMember(1), System.Runtime.Serialization.DataMember]
#endif
        public string ExecutionStatus { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(2), System.Runtime.Serialization.DataMember]
#endif
        public int ExitCode { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(3), System.Runtime.Serialization.DataMember]
#endif
        public double ExecutionStartTime { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(4), System.Runtime.Serialization.DataMember]
#endif
        public double ExecutionEndTime { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(5), System.Runtime.Serialization.DataMember]
#endif
        public string StdErr { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(6), System.Runtime.Serialization.DataMember]
#endif
        public string StdOut { get; set; }
    }
}
