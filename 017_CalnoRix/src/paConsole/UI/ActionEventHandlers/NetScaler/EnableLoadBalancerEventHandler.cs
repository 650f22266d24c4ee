/*
 * Gives created actions the EnableLoadBalancer command once GetActionProperties has set the
 * record's name and connection. It then hands off to the base handler, which attaches
 * impersonation credentials when the user supplied any.
 */
using CalnoRix.ZalriVio.Instructions;
using System;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    public class EnableLoadBalancerEventHandler : NetScalerActionEventHandler
    {
        public EnableLoadBalancerEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;
            e.Action.SetProperty("Command", "EnableLoadBalancer");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Enable Load Balancer";
        }
    }
}
