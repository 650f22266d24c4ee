/*
 * Defines the action that stops a monitor. It sends the Shutdown command and uses the monitor base
 * to supply the target ID.
 */
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class StopMonitorEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty("Command", MonitorRequestType.Shutdown.ToString());
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Stop Action";
        }
        
    }
}
