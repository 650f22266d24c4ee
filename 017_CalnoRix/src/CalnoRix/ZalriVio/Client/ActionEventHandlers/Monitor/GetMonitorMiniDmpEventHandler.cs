/*
 * A monitor remediation handler that labels each created action with the GetMonitorMinidmp command
 * and gives it a fixed title.
 */
using CalnoRix.ZalriVio.Instructions;
using System;
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class GetMonitorMiniDmpEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The command is set before the base runs, so it is already on the action when base
            // logic executes.
            e.Action.SetProperty("Command", MonitorRequestType.GetMonitorMinidmp.ToString());
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Get MiniDmp file";
        }
    }
}
