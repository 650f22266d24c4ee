/*
 * Carries a change to an existing rule, found by OrgId and RuleId, with the same rule fields as
 * the add request. Because RuleId takes tag 2, every later field sits one tag higher than in
 * AddEventLogRuleRequest. The two types therefore do not line up field by field on the protobuf
 * wire.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;
using ZalriVio.PowerShell.Common.Contract.EventLog.Data;

namespace ZalriVio.PowerShell.Common.Contract.EventLog
{
    [DataContract]
    [ProtoContract]
    public class UpdateEventLogRuleRequest
    {
        [DataMember]
        [ProtoMember(1)]
        public Guid OrgId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string RuleId { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string Name { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public string LogName { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public string ProviderName { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public int[] EventIds { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public EventIdRange[] EventIdRanges { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public int[] ExcludeEventIds { get; set; }

        [DataMember]
        [ProtoMember(9)]
        public EventIdRange[] ExcludeEventIdRanges { get; set; }

        [DataMember]
        [ProtoMember(10)]
        public int[] Levels { get; set; }

        /// <summary>
        /// Nullable, unlike the add request's bool, so a missing value stays distinct from an
        /// explicit false.
        /// </summary>
        [DataMember]
        [ProtoMember(11)]
        public bool? Enabled { get; set; }
    }
}
