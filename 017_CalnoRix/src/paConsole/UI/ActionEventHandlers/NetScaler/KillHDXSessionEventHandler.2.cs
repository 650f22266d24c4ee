using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    /// <summary>
    /// Performed from the <b>Kill HDX Session</b> context menu action.
    /// </summary>
    public class KillHDXSessionEventHandler : NetScalerActionEventHandler
    {
        public KillHDXSessionEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Stops early when the record is not a NetScaler resource or has no NetScaler
            // connection.
            if (!GetActionProperties(e))
                return;

            // For sessions, the name property holds the session user name rather than an object
            // name.
            e.Action.SetProperty("Command", "KillHDXSession");
            
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Gets the action title.
        /// </summary>
        /// <param name="instructionId">The instruction id.</param>
        /// <returns></returns>
        public override string GetActionTitle(string instructionId)
        {
            return "Kill HDX Session";
        }
    }
}
