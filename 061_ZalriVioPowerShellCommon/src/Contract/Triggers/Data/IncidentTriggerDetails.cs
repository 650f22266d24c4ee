/*
 * Full description of one incident trigger: identity, description and timestamps, the filter nodes
 * and folder scope, the actions it runs, and optional settings blocks for advanced, scheduled,
 * stress-record, computer-down and session-state triggers. Deserialization fails if any required
 * member is missing from the data, while the optional members may be left out.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    [DataContract]
    public class IncidentTriggerDetails
    {
        [DataMember(IsRequired = true)] public bool Enabled { get; set; }

        /// <summary>
        /// Optional, so a missing value leaves it at false.
        /// </summary>
        [DataMember(IsRequired = false)] public bool IsCommon { get; set; }

        [DataMember(IsRequired = true)] public string TableName { get; set; }

        [DataMember(IsRequired = true)] public string TriggerId { get; set; }

        [DataMember(IsRequired = true)] public string Description { get; set; }

        [DataMember(IsRequired = true)] public string TriggerName { get; set; }

        [DataMember(IsRequired = true)] public IncidentTriggerType TriggerType { get; set; }

        [DataMember(IsRequired = true)] public DateTime CreationTime { get; set; }

        [DataMember(IsRequired = true)] public DateTime LastModifiedTime { get; set; }

        [DataMember(IsRequired = true)] public TimeSpan MinTimeBetweenIncidents { get; set; }

        [DataMember(IsRequired = true)] public string IncidentScheduleId { get; set; }

        [DataMember(IsRequired = true)] public List<TriggerFilterNode> FilterNodes { get; set; }

        [DataMember(IsRequired = true)] public TriggerScope Scope { get; set; }

        [DataMember(IsRequired = true)] public List<TriggerAction> Actions { get; set; }

        /// <summary>
        /// This block and the four below it are optional and stay null when the data leaves them
        /// out, so check each one before use.
        /// </summary>
        [DataMember(IsRequired = false)] public AdvancedTriggerSettings AdvancedTriggerSettings { get; set; }

        [DataMember(IsRequired = false)] public ScheduleTriggerSettings TriggerScheduleSettings { get; set; }

        [DataMember(IsRequired = false)] public StressRecordTriggerSettings TriggerStressRecordSettings { get; set; }

        [DataMember(IsRequired = false)] public ComputerDownProperties ComputerDownProperties { get; set; }

        [DataMember(IsRequired = false)] public SessionStateChangedProperties SessionStateChangedProperties { get; set; }
    }
}
