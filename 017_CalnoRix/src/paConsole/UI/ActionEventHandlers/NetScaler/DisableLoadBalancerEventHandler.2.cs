using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    /// <summary>
    /// Performed from the <b>Disable Load Balancer</b> context menu action.
    /// </summary>
    public class DisableLoadBalancerEventHandler : NetScalerActionEventHandler
    {
        public DisableLoadBalancerEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // No command is set and the base handler is skipped when record or connection lookup
            // fails.
            if (!GetActionProperties(e))
                return;
            
            // Disable commands differ from enable ones only by this string, so a typo silently
            // changes the target operation.
            e.Action.SetProperty("Command", "DisableLoadBalancer");
            
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Gets the action title.
        /// </summary>
        /// <param name="instructionId">The instruction id.</param>
        /// <returns></returns>
        public override string GetActionTitle(string instructionId)
        {
            return "Disable Load Balancer";
        }
    }
}
