using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    using CalnoRix.ZalriVio;
    /// <summary>
    /// Nullable members let an update send only the advanced settings it sets.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class UpdateAdvancedTriggerSettingsRequest
    {
        /// <summary>
        /// The minimal stress duration as a time span to trigger the incident.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public TimeSpan? TriggerStressMdt { get; set; }

        /// <summary>
        /// Source type of the trigger. 
        /// Required field in case Type is 'CuEvent' or 'DorveTia'.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public List<TriggerFilterNode> FromFilter { get; set; }

        /// <summary>
        /// Include computers filter.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public bool? IncludeComputers { get; set; }
    }
}
