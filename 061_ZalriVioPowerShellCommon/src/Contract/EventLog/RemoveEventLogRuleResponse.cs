/*
 * Reports the id and name of a removed rule, using the same DataMember and protobuf tag scheme as
 * the other contracts.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.EventLog
{
    [DataContract]
    [ProtoContract]
    public class RemoveEventLogRuleResponse
    {
        [DataMember]
        [ProtoMember(1)]
        public string RuleId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Name { get; set; }
    }
}
