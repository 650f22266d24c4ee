using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    using CalnoRix.ZalriVio;

    /// <summary>
    /// Same shape and tags as AddComputerDownPropertiesRequest, so both map one-to-one.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class UpdateComputerDownPropertiesRequest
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
