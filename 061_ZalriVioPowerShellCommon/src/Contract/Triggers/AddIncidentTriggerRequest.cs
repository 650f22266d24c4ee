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
    /// Member tags differ from UpdateIncidentTriggerRequest, so the two classes cannot share
    /// payloads.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class AddIncidentTriggerRequest
    {
        /// <summary>
        /// [Required]
        /// Trigger name.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string TriggerName { get; set; }

        /// <summary>
        /// Trigger Description.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public string Description { get; set; }

        /// <summary>
        /// [Required]
        /// Type of the trigger.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public IncidentTriggerType TriggerType { get; set; }

        /// <summary>
        /// The minimum time between incidents. (e.g. 00:05:00) 
        /// The default is 30 minutes.
        /// </summary>
        [DataMember]
        [ProtoMember(4)]
        public TimeSpan? MinTimeBetweenIncidents { get; set; }

        /// <summary>
        /// The trigger scope. Defines the recipients of the trigger actions and incident handling scope.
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
        /// [Required]
        /// List of actions to associate with this trigger. 
        /// </summary>
        [DataMember]
        [ProtoMember(7)]
        public List<AddTriggerActionRequest> Actions { get; set; }

        /// <summary>
        /// [Required (when updating trigger)]
        /// The declarative filter tree nodes 
        /// OR nodes that connected by AND nodes
        /// 
        /// 
        /// CLI>    ( a     OR  b    OR  c ) AND ( d    OR  e ); 
        /// Nodes>  ( [OR]  ([b]) ([c]) ) [AND] ( [OR] ([e]) )  
        /// 
        /// </summary>
        [DataMember]
        [ProtoMember(8)]
        public List<TriggerFilterNode> FilterNodes { get; set; }

        /// <summary>
        /// Advanced trigger settings.
        /// </summary>
        [DataMember]
        [ProtoMember(9)]
        public AddAdvancedTriggerSettingsRequest AdvancedTriggerSettings { get; set; }

        /// <summary>
        /// Schedule trigger settings.
        /// </summary>
        [DataMember]
        [ProtoMember(10)]
        public AddScheduleTriggerSettingsRequest TriggerScheduleSettings { get; set; }

        /// <summary>
        /// Stress record trigger settings.
        /// </summary>
        [DataMember]
        [ProtoMember(11)]
        public AddStressRecordTriggerSettingsRequest TriggerStressRecordSettings { get; set; }

        /// <summary>
        /// Computer down trigger settings.
        /// </summary>
        [DataMember]
        [ProtoMember(12)]
        public AddComputerDownPropertiesRequest ComputerDownProperties { get; set; }

        /// <summary>
        /// Session state changed trigger settings.
        /// </summary>
        [DataMember]
        [ProtoMember(13)]
        public AddSessionStateChangedPropertiesRequest SessionStateChangedProperties { get; set; }

    }
}
