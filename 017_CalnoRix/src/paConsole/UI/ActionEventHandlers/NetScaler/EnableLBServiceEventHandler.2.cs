using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    /// <summary>
    /// Raised after confirmation from the "Enable LB Service" context menu action.
    /// </summary>
    public class EnableLBServiceEventHandler : NetScalerActionEventHandler
    {
        public EnableLBServiceEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Returns without a command when the record is not a NetScaler resource or has no
            // connection record.
            if (!GetActionProperties(e))
                return;
            
            // The base class adds impersonation credentials after this, so the command must be set
            // first.
            e.Action.SetProperty("Command", "EnableLBService");
            
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Gets the action title.
        /// </summary>
        /// <param name="instructionId">The instruction id.</param>
        /// <returns></returns>
        public override string GetActionTitle(string instructionId)
        {
            return "Enable LB Service";
        }
    }
}
