using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    /// <summary>
    /// Raised after confirmation from the "Enable Gateway" context menu action.
    /// </summary>
    public class EnableGatewayEventHandler : NetScalerActionEventHandler
    {
        public EnableGatewayEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Without a NetScaler record and its connection the command is not set and the base
            // handler is not called.
            if (!GetActionProperties(e))
                return;

            // The command name must match what the worker expects for this action.
            e.Action.SetProperty("Command", "EnableGateway");
            
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Gets the action title.
        /// </summary>
        /// <param name="instructionId">The instruction id.</param>
        /// <returns></returns>
        public override string GetActionTitle(string instructionId)
        {
            return "Enable Gateway";
        }
    }
}
