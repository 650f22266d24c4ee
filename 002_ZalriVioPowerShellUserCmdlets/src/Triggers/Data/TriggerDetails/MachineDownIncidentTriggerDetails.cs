/*
 * Details for a machine-down trigger: the shared IncidentTriggerDetails fields plus
 * ComputerDownProperties.
 */
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers.Data.TriggerDetails
{
    public class MachineDownIncidentTriggerDetails : IncidentTriggerDetails
    {
        public ComputerDownProperties ComputerDownProperties { get; set; }
    }
}
