using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    /// <summary>
    /// Performed from the <b>Disable Gateway</b> context menu action.
    /// </summary>
    public class DisableGatewayEventHandler : NetScalerActionEventHandler
    {
        public DisableGatewayEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // If the record or its connection cannot be resolved, the action is left without a
            // command and the base handler never runs.
            if (!GetActionProperties(e))
                return;

            // The command is set after name and connection so that all three properties are
            // present before the base handler adds credentials.
            e.Action.SetProperty("Command", "DisableGateway");
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Gets the action title.
        /// </summary>
        /// <param name="instructionId">The instruction id.</param>
        /// <returns></returns>
        public override string GetActionTitle(string instructionId)
        {
            return "Disable Gateway";
        }
    }
}
