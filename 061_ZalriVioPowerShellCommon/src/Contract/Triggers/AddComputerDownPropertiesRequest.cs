using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    using CalnoRix.ZalriVio;

    /// <summary>
    /// Reasons can be null or empty; the list itself is optional.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class AddComputerDownPropertiesRequest
    {
        /// <summary>
        /// The computer down reasons.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public List<ComputerDownReason> Reasons { get; set; }

        /// <summary>
        /// The minimal down time as a time span to trigger the incident.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public TimeSpan? TriggerMdt { get; set; }
    }
}
