/*
 * Details for a scheduled trigger: the shared IncidentTriggerDetails fields plus
 * TriggerScheduleSettings.
 */
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers.Data.TriggerDetails
{
    public class ScheduledIncidentTriggerDetails : IncidentTriggerDetails
    {
        public ScheduleTriggerSettings TriggerScheduleSettings { get; set; }
    }
}
