/*
 * Defines the action that restarts a monitor. It sets the Restart command and then defers to the
 * monitor base for the target ID.
 */
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class RestartMonitorEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty("Command", MonitorRequestType.Restart.ToString());
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Restart Action";
        }
        
    }
}
