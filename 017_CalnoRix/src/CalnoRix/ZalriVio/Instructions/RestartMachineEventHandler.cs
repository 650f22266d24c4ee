using System;

using CalnoRix.ZalriVio.Store;

namespace CalnoRix.ZalriVio.Instructions {
    /// <summary>
    /// The RestartMachineEventHandler class.
    /// It is used when a specific machine needs to be restarted.
    /// </summary>
    public class RestartMachineEventHandler : HorizonActionEventHandler {
        /// <summary>
        /// C'tor.
        /// </summary>
        public RestartMachineEventHandler() {
        }

        /// <summary>
        /// Handler for OnActionCreated event.
        /// </summary>
        /// <param name="e">The event args.</param>
        public override void OnActionCreated(ActionCreatedEventArgs e) {
            // With no connection record the command is not set and the base handler is skipped.
            if (!GetActionProperties(e)) {
                return;
            }

            // The MachineId and RdsServerId come from the desktop VM record in
            // GetEntityConnectionRecord.
            e.Action.SetProperty("Command", "RestartMachine");
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Get the action title for an instruction ID.
        /// </summary>
        /// <param name="instructionId">The instruction ID to get action title for.</param>
        /// <returns>The action title.</returns>
        public override string GetActionTitle(string instructionId) {
            return "Restart machine";
        }
    }
}
