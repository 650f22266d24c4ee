using System;
using CalnoRix.ZalriVio.Client.Records.Graph;
using System.Web;
using System.Collections.Concurrent;
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
	[ProtoBuf.ProtoContract]
    [System.Runtime.Serialization.DataContract]
    public class ChatActionOutputResult : ActionOutputResult
    {
        public ChatActionOutputResult()
        {
        }
#if geniedebug
        [ProtoBuf.ProtoMember(1), System.Runtime.Serialization.DataMember]
#endif
        public string Type { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(2), System.Runtime.Serialization.DataMember]
#endif
        public double Time { get; set; }
#if geniedebug
        [ProtoBuf.ProtoMember(3), System.Runtime.Serialization.DataMember]
#endif
        public string ChatFrom { get; set; }
    }
}
