using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// A node's answer to a create-action request: the actions made for each subject it holds.
    /// </summary>
    [ProtoContract]
    [DataContract]
    public class CreatedActionResponse
    {
        [ProtoMember(1)]
        [DataMember]
        public List<SubjectActionList> ActionsPerSubject { get; set; }
    }
}
