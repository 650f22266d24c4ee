using System;

using CalnoRix.ZalriVio.Store;

namespace CalnoRix.ZalriVio.Instructions {
    /// <summary>
    /// The HorizonDisconnectSessionEventHandler class.
    /// It is used when a specific machine or sessions needs to be disconnected.
    /// </summary>
    public class HorizonDisconnectSessionEventHandler : HorizonActionEventHandler {
        /// <summary>
        /// C'tor.
        /// </summary>
        public HorizonDisconnectSessionEventHandler() {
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

            // The Command must be set after GetActionProperties so the entity ids and target agent
            // are already in place when the base handler runs.
            e.Action.SetProperty("Command", "DisconnectSession");
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Get the action title for an instruction ID.
        /// </summary>
        /// <param name="instructionId">The instruction ID to get action title for.</param>
        /// <returns>The action title.</returns>
        public override string GetActionTitle(string instructionId) {
            return "Disconnect session";
        }
    }
}
