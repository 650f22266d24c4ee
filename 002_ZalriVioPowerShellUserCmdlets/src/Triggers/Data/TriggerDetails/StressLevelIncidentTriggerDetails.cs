/*
 * Details for a stress-level trigger: the shared IncidentTriggerDetails fields plus
 * TriggerStressRecordSettings.
 */
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers.Data.TriggerDetails
{
    public class StressLevelIncidentTriggerDetails : IncidentTriggerDetails
    {
        public StressRecordTriggerSettings TriggerStressRecordSettings { get; set; }
    }
}
