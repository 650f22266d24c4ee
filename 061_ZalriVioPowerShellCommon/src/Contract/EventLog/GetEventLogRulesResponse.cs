/*
 * Wraps the rules returned for an organization as an array of EventLogRuleOutput under protobuf
 * tag 1.
 */
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.EventLog.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.EventLog
{
    [DataContract]
    [ProtoContract]
    public class GetEventLogRulesResponse
    {
        [DataMember]
        [ProtoMember(1)]
        public EventLogRuleOutput[] Rules { get; set; }
    }
}
