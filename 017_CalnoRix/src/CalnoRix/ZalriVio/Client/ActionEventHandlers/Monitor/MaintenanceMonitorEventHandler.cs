/*
 * Defines the enter-maintenance monitor action, which writes the Maintenance request name into
 * Command before the base handler fills in the target node id, and takes its title from the shared
 * constants.
 */
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class MaintenanceMonitorEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty(nameof(MonitorManagementActionsProperties.Command), MonitorRequestType.Maintenance.ToString());
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return MonitorManagementActionsProperties.MaintenanceActionTitle;
        }
    }
}
