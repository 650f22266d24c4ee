/*
 * Defines the action that asks a monitor for a minidump. It stamps the GetMiniDmp command and
 * otherwise uses the monitor base behaviour.
 */
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class GetMonitorMiniDmpEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The Command value is the enum member's name, set before the base adds the target
            // monitor ID.
            e.Action.SetProperty("Command", MonitorRequestType.GetMiniDmp.ToString());
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Get MiniDmp file";
        }

    }
}
