/*
 * Carries settings for an existing export rule found by RuleId. These are a view, days of the
 * week, start, end and interval times, a delete-older-than age and an associations flag. The
 * nullable members can be left null to stay distinct from a sent value.
 */
using ProtoBuf;
using System;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;

namespace ZalriVio.PowerShell.Common.Contract.ExportRule
{
    [DataContract]
    [ProtoContract]
    public class SetExportRuleRequest
    {
        [DataMember]
        [ProtoMember(1)]
        public string RuleId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public PsExportRuleView? View { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public DayOfWeek[] Days { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public TimeSpan? StartTime { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public TimeSpan? EndTime { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public TimeSpan? Interval { get; set; }

        /// <summary>
        /// A plain bool, so it always has a value and defaults to false, while its TimeSpan partner
        /// below may be null.
        /// </summary>
        [DataMember]
        [ProtoMember(7)]
        public bool HasDeleteOlderThan { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public TimeSpan? DeleteOlderThan { get; set; }

        [DataMember]
        [ProtoMember(9)]
        public bool? IncludeAssociations { get; set; }
    }
}
