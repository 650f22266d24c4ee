using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

using System.Runtime.Serialization;
using System.Collections.Concurrent;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
#if geniedebug
    [ProtoBuf.ProtoContract, System.Runtime.Serialization.DataContract]
#endif
    public class ActionRequestContext
    {
#if geniedebug
        [ProtoBuf.ProtoMember(1), System.Runtime.Serialization.DataMember]
#endif
        public string InstructionId { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(2), System.Runtime.Serialization.DataMember]
#endif
        public PrincipleContext User { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(3), System.Runtime.Serialization.DataMember]
#endif
        public string TargetTable { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(4), System.Runtime.Serialization.DataMember]
#endif
        public bool AllowRecursion { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(6), System.Runtime.Serialization.DataMember]
#endif
        public string InParamJson { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(7), System.Runtime.Serialization.DataMember]
#endif
        public ActionCredentialsInfo Credentials { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(8), System.Runtime.Serialization.DataMember]
#endif
        public ActionRequestCorrelationInfo CorrelationInfo { get; set; }

#if geniedebug
        [ProtoBuf.ProtoMember(9), System.Runtime.Serialization.DataMember]
#endif
        public NotificationParams NotificationParams { get; set; }

#if geniedebug
        [ProtoBuf.ProtoMember(10), System.Runtime.Serialization.DataMember]
#endif
        public bool ForceExecution { get; set; }

#if geniedebug
        [ProtoBuf.ProtoMember(11), System.Runtime.Serialization.DataMember]
#endif
        public ConcurrentDictionary<int, byte> RedundantRecord { get; set; }

#if geniedebug
        [ProtoBuf.ProtoMember(12), System.Runtime.Serialization.DataMember]
#endif
        public string Source { get; set; }

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            if (RedundantRecord == null)
            {
                RedundantRecord = new ConcurrentDictionary<int, byte>();
            }
        }
    }
}
