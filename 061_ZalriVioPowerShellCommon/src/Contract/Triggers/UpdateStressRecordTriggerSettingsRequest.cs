using System;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    using CalnoRix.ZalriVio;

    /// <summary>
    /// Both members are nullable, so either can be sent alone.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class UpdateStressRecordTriggerSettingsRequest
    {
        /// <summary>
        /// Trigger stress level.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public IncidentTriggerStressLevel? TriggerStressLevel { get; set; }

        /// <summary>
        /// The minimal stress duration as a time span to trigger the incident.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public TimeSpan? TriggerStressMdt { get; set; }
    }
}
