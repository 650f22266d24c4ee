using System;

using CalnoRix.ZalriVio.Store;

namespace CalnoRix.ZalriVio.Instructions {
    /// <summary>
    /// The HorizonLogOffSessionEventHandler class.
    /// It is used when a specific session needs to be logged off.
    /// </summary>
    public class HorizonLogOffSessionEventHandler : HorizonActionEventHandler {
        /// <summary>
        /// C'tor.
        /// </summary>
        public HorizonLogOffSessionEventHandler() {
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

            // The Command is set after the entity ids and target agent, and just before the base
            // handler sends the action.
            e.Action.SetProperty("Command", "LogOffSession");
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Get the action title for an instruction ID.
        /// </summary>
        /// <param name="instructionId">The instruction ID to get action title for.</param>
        /// <returns>The action title.</returns>
        public override string GetActionTitle(string instructionId) {
            return "Log off session";
        }
    }
}
