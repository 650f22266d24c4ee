/*
 * Details for an Advanced trigger: the shared IncidentTriggerDetails fields plus its
 * AdvancedTriggerSettings.
 */
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers.Data.TriggerDetails
{
    public class AdvancedIncidentTriggerDetails : IncidentTriggerDetails
    {
        public AdvancedTriggerSettings AdvancedTriggerSettings { get; set; }
    }
}
