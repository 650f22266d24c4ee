using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ScheduleElements;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// What an export file of incident triggers holds: the triggers, the user templates and the
    /// schedules that their actions name, and the organization that exported them (an import from
    /// another organization drops the actions that send to that organization's people).
    /// </summary>
    public class TriggersPortingData
    {
        public List<IncidentTriggerConfig> Triggers { get; set; } = new List<IncidentTriggerConfig>();

        public List<UserTemplate> Templates { get; set; } = new List<UserTemplate>();

        public List<IncidentScheduleConfig> Schedules { get; set; } = new List<IncidentScheduleConfig>();

        public Guid OrganizationId { get; set; }
    }
}
