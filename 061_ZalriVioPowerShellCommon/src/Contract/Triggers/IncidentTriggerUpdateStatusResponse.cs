using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    /// <summary>
    /// Reports the outcome of changing a trigger's enabled state.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class IncidentTriggerUpdateStatusResponse
    {
        /// <summary>
        /// [Required]
        /// Unique id of the trigger to modify.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string TriggerId { get; set; }

        /// <summary>
        /// Friendly name of the updated trigger.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public string TriggerName { get; set; }

        /// <summary>
        /// Status is free text, so callers should not compare it against fixed values.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public string Status { get; set; }
    }
}
