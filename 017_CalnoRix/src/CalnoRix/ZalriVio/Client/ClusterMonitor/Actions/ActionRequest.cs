using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Base of the action API's requests: the request's context (instruction, user, correlation
    /// and notification). Protobuf field 1 is the context; the derived requests number theirs
    /// from 2.
    /// </summary>
    [ProtoContract]
    [DataContract]
    public class ActionRequest
    {
        [ProtoMember(1)]
        [DataMember]
        public ActionRequestContext RequestParams { get; set; }
    }
}
