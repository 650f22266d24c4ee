using CalnoRix.ZalriVio;
using System;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;

    /// <summary>
    /// The states are non-nullable, so an unset state is sent as the enum default.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class AddSessionStateChangedPropertiesRequest
    {
        /// <summary>
        /// [Required]
        /// Session state to changed to.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public e_SessionState ToState { get; set; }
        /// <summary>
        /// Session state changed from.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public e_SessionState FromState { get; set; }
        /// <summary>
        /// The minimal down time as a time span to trigger the incident.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public TimeSpan? TriggerMdt { get; set; }

    }
}
