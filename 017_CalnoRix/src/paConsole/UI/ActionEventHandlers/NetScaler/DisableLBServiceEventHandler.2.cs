using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    /// <summary>
    /// Performed from the <b>Disable LB Service</b> context menu action.
    /// </summary>
    public class DisableLBServiceEventHandler : NetScalerActionEventHandler
    {
        public DisableLBServiceEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // No command is set and the base handler is skipped if record or connection lookup
            // fails.
            if (!GetActionProperties(e))
                return;
            
            // This string selects the disable operation; it must match the command the worker
            // recognises.
            e.Action.SetProperty("Command", "DisableLBService");
            
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Gets the action title.
        /// </summary>
        /// <param name="instructionId">The instruction id.</param>
        /// <returns></returns>
        public override string GetActionTitle(string instructionId)
        {
            return "Disable LB Service";
        }
    }
}
