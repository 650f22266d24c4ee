using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    /// <summary>
    /// Raised after confirmation from the "Enable Load Balancer" context menu action.
    /// </summary>
    public class EnableLoadBalancerEventHandler : NetScalerActionEventHandler
    {
        public EnableLoadBalancerEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Quits when the record is not a NetScaler resource or lacks a NetScaler connection
            // record.
            if (!GetActionProperties(e))
                return;
            
            // Set before the base call so the command is already in place when credentials are
            // added.
            e.Action.SetProperty("Command", "EnableLoadBalancer");
            
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Gets the action title.
        /// </summary>
        /// <param name="instructionId">The instruction id.</param>
        /// <returns></returns>
        public override string GetActionTitle(string instructionId)
        {
            return "Enable Load Balancer";
        }
    }
}
