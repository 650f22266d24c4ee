using CalnoRix.ZalriVio;
using System;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;

    /// <summary>
    /// Every member is nullable, so a request can leave any of them unset.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class UpdateSessionStateChangedPropertiesRequest
    {
        /// <summary>
        /// Session state to changed to.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public e_SessionState? ToState { get; set; }
        /// <summary>
        /// Session state changed from.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public e_SessionState? FromState { get; set; }
        /// <summary>
        /// The minimal down time as a time span to trigger the incident.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public TimeSpan? TriggerMdt { get; set; }
    }
}
