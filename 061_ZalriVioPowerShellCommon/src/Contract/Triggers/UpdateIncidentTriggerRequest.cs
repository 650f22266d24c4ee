using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ProtoBuf;
    using CalnoRix.ZalriVio;
    /// <summary>
    /// Located by TriggerName, while the update and remove responses return an id as well.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class UpdateIncidentTriggerRequest
    {
        /// <summary>
        /// [Required]
        /// Name of the trigger to modify.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string TriggerName { get; set; }

        /// <summary>
        /// Enables a disabled trigger or disables an enabled trigger.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public bool? Enabled { get; set; }

        /// <summary>
        /// Friendly description of the trigger.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public string Description { get; set; }


        /// <summary>
        /// The minimum time between incidents. (e.g. 00:05:00) 
        /// The default is 30 minutes.
        /// </summary>
        [DataMember]
        [ProtoMember(4)]
        public TimeSpan? MinTimeBetweenIncidents { get; set; }

        /// <summary>
        /// The trigger scope. Defines the recipients of the trigger actions.
        /// </summary>
        [DataMember]
        [ProtoMember(5)]
        public Data.TriggerScope Scope { get; set; }

        /// <summary>
        /// The incident schedule id to set to this trigger. If not present then the trigger will be always active.
        /// </summary>
        [DataMember]
        [ProtoMember(6)]
        public string IncidentScheduleId { get; set; }

        /// <summary>
        /// The declarative filter tree nodes 
        /// OR nodes that connected by AND nodes
        /// 
        /// 
        /// CLI>    ( a     OR  b    OR  c ) AND ( d    OR  e ); 
        /// Nodes>  ( [OR]  ([b]) ([c]) ) [AND] ( [OR] ([e]) )  
        /// 
        /// Required field in case AdvancedTriggerSettings is not configured.
        /// </summary>
        [DataMember]
        [ProtoMember(7)]
        public List<TriggerFilterNode> FilterNodes { get; set; }

        /// <summary>
        /// Advanced trigger settings.
        /// </summary>
        [DataMember]
        [ProtoMember(8)]
        public UpdateAdvancedTriggerSettingsRequest AdvancedTriggerSettings { get; set; }

        /// <summary>
        /// Schedule trigger settings.
        /// </summary>
        [DataMember]
        [ProtoMember(9)]
        public UpdateScheduleTriggerSettingsRequest TriggerScheduleSettings { get; set; }

        /// <summary>
        /// Stress record trigger settings.
        /// </summary>
        [DataMember]
        [ProtoMember(10)]
        public UpdateStressRecordTriggerSettingsRequest TriggerStressRecordSettings { get; set; }

        /// <summary>
        /// Computer down trigger settings.
        /// </summary>
        [DataMember]
        [ProtoMember(11)]
        public UpdateComputerDownPropertiesRequest ComputerDownProperties { get; set; }

        /// <summary>
        /// Session state changed trigger settings.
        /// </summary>
        [DataMember]
        [ProtoMember(12)]
        public UpdateSessionStateChangedPropertiesRequest SessionStateChangedProperties { get; set; }
    }
}
