/*
 * Defines the action that starts a monitor. It sets the Start command and then calls the monitor
 * base to add the target ID.
 */
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class StartMonitorEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty("Command", MonitorRequestType.Start.ToString());
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Start Action";
        }
    }
}
