using System;

using CalnoRix.ZalriVio.Store;

namespace CalnoRix.ZalriVio.Instructions {
    /// <summary>
    /// The HorizonLogOffSessionForciblyEventHandler class.
    /// It is used when a specific session needs to be logged off forcibly.
    /// </summary>
    public class HorizonLogOffSessionForciblyEventHandler : HorizonActionEventHandler {
        /// <summary>
        /// C'tor.
        /// </summary>
        public HorizonLogOffSessionForciblyEventHandler() {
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

            // This is the forced variant, distinct from "LogOffSession". Its prompt uses the
            // "forcibly log off" wording.
            e.Action.SetProperty("Command", "LogOffSessionForcibly");
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Get the action title for an instruction ID.
        /// </summary>
        /// <param name="instructionId">The instruction ID to get action title for.</param>
        /// <returns>The action title.</returns>
        public override string GetActionTitle(string instructionId) {
            return "Log off session forcibly";
        }
    }
}
