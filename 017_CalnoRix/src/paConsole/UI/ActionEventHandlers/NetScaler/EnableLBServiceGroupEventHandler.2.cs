using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    /// <summary>
    /// Raised after confirmation from the "Enable LB Service Group" context menu action.
    /// </summary>
    public class EnableLBServiceGroupEventHandler : NetScalerActionEventHandler
    {
        public EnableLBServiceGroupEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Leaves the action untouched when the record is not a NetScaler resource or its
            // connection cannot be found.
            if (!GetActionProperties(e))
                return;
            
            // The command is set before the base call, which then adds any impersonation
            // credentials.
            e.Action.SetProperty("Command", "EnableLBServiceGroup");
            
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Gets the action title.
        /// </summary>
        /// <param name="instructionId">The instruction id.</param>
        /// <returns></returns>
        public override string GetActionTitle(string instructionId)
        {
            return "Enable LB Service Group";
        }
    }
}
