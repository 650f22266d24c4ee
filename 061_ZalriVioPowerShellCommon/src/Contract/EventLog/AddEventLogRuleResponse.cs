/*
 * Returns the id, name, log name and enabled state of a rule after it is added, under fixed
 * protobuf tags 1 to 4 as well as DataMember names.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.EventLog
{
    [DataContract]
    [ProtoContract]
    public class AddEventLogRuleResponse
    {
        [DataMember]
        [ProtoMember(1)]
        public string RuleId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Name { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string LogName { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public bool Enabled { get; set; }
    }
}
