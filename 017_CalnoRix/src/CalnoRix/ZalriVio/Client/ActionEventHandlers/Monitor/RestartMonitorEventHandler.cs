/*
 * Defines the restart monitor action. It writes the Restart request name into Command, then defers
 * to the base handler, which adds the target node id and returns the restart title.
 */
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class RestartMonitorEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty(nameof(MonitorManagementActionsProperties.Command), MonitorRequestType.Restart.ToString());
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return MonitorManagementActionsProperties.RestartActionTitle;
        }
    }
}
