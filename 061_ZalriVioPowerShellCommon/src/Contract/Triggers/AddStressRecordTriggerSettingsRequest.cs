using System;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    using CalnoRix.ZalriVio;

    /// <summary>
    /// The stress level is required and non-nullable; only the duration may be omitted.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class AddStressRecordTriggerSettingsRequest
    {
        /// <summary>
        /// [Required]
        /// Trigger stress level.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public IncidentTriggerStressLevel TriggerStressLevel { get; set; }

        /// <summary>
        /// The minimal stress duration as a time span to trigger the incident.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public TimeSpan? TriggerStressMdt { get; set; }

        /// <summary>
        /// Trigger stress record type.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public IncidentTriggerRecordType TriggerStressRecordType { get; set; }
    }
}
