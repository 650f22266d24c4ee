using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Outcome of sending messages to running actions: one entry per message a visible node took.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class ExecuteSendMessageStatus : ExecutionStatus
    {
        [DataMember]
        [ProtoMember(1)]
        public MessageRequestEntry[] Items { get; set; }
    }
}
