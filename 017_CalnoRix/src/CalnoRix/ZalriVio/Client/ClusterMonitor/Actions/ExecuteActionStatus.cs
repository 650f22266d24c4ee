using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Outcome of a synchronous run: one entry per composed action.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class ExecuteActionStatus : ExecutionStatus
    {
        [DataMember]
        [ProtoMember(1)]
        public ActionRequestEntry[] Items { get; set; }
    }
}
