/*
 * Details for a session-state trigger: the shared IncidentTriggerDetails fields plus
 * SessionStateChangedProperties.
 */
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers.Data.TriggerDetails
{
    public class SessionStateChangedIncidentTriggerDetails : IncidentTriggerDetails
    {
        public SessionStateChangedProperties SessionStateChangedProperties { get; set; }
    }
}
