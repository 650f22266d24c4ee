/*
 * Names the rule to remove by its string RuleId together with the organization's Guid, serialized
 * under tags 1 and 2.
 */
using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.EventLog
{
    [DataContract]
    [ProtoContract]
    public class RemoveEventLogRuleRequest
    {
        [DataMember]
        [ProtoMember(1)]
        public Guid OrgId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string RuleId { get; set; }
    }
}
