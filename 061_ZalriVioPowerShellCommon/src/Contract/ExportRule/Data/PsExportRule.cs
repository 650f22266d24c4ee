/*
 * Export rule contract serialized both as a DataContract and with protobuf-net. The ProtoMember
 * numbers 1 to 8 fix each field's wire tag.
 */
namespace ZalriVio.PowerShell.Common.Contract.ExportRule.Data
{
    using ProtoBuf;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Export rule.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class PsExportRule
    {
        [DataMember]
        [ProtoMember(1)]
        public string RuleId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public PsExportRuleView View { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public DayOfWeek[] Days { get; set; }

        /// <summary>
        /// StartTime and EndTime are TimeSpan values, not DateTime, so they have no date part.
        /// </summary>
        [DataMember]
        [ProtoMember(4)]
        public TimeSpan StartTime { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public TimeSpan EndTime { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// DeleteOlderThan is the only nullable TimeSpan here, so a request can leave it unset.
        /// </summary>
        [DataMember]
        [ProtoMember(7)]
        public TimeSpan? DeleteOlderThan { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public bool IncludeAssociations { get; set; }
    }
}
