/*
 * A plain property bag with the fields that incident trigger details share: identity, name, type,
 * timestamps, schedule id, filter nodes, scope and actions. Each type-specific subclass adds one
 * settings property on top of these. MinTimeBetweenIncidents is a non-nullable TimeSpan, so a
 * value that is never set reads as zero.
 */
using System;
using System.Collections.Generic;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers.Data.TriggerDetails
{
    public class IncidentTriggerDetails
    {
        public bool Enabled { get; set; }
        public bool IsCommon { get; set; }
        public string TableName { get; set; }
        public string TriggerId { get; set; }
        public string Description { get; set; }
        public string TriggerName { get; set; }
        public IncidentTriggerType TriggerType { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModifiedTime { get; set; }
        public TimeSpan MinTimeBetweenIncidents { get; set; }
        public string IncidentScheduleId { get; set; }
        public List<TriggerFilterNode> FilterNodes { get; set; }
        public TriggerScope Scope { get; set; }
        public List<TriggerAction> Actions { get; set; }
    }
    
}
