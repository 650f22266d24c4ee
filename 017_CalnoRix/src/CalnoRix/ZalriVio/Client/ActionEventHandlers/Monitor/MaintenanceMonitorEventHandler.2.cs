/*
 * Defines the action that puts a monitor into maintenance mode. It sets the MaintenanceMode
 * command and then relies on the monitor base class for the target ID.
 */
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class MaintenanceMonitorEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty("Command", MonitorRequestType.MaintenanceMode.ToString());
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Enter Maintenance Mode Action";
        }
        
    }
}
