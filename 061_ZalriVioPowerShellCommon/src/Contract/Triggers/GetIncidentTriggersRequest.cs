using System;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    /// <summary>
    /// Every filter is nullable, so null means the request does not filter on that field.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class GetIncidentTriggersRequest
    {
        /// <summary>
        /// Filter triggers by status (active / not active)
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public bool? IsEnabled { get; set; }

        /// <summary>
        /// Filter triggers by type (Event / Real time Performance)
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public IncidentTriggerType? Type { get; set; }

        /// <summary>
        /// Filter triggers by source type filter.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public IncidentTriggerSourceType? Source { get; set; }

        /// <summary>
        /// Filter triggers using regex. Works against the trigger's name.
        /// </summary>
        [DataMember]
        [ProtoMember(4)]
        public string Path { get; set; }
    }
}
