/*
 * Sets Command to DisableLoadBalancer on each created action, but only once GetActionProperties
 * has found a connection for the record. The shared base then adds impersonation credentials; the
 * title is Disable Load Balancer.
 */
using CalnoRix.ZalriVio.Instructions;
using System;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    public class DisableLoadBalancerEventHandler : NetScalerActionEventHandler
    {
        public DisableLoadBalancerEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;
            e.Action.SetProperty("Command", "DisableLoadBalancer");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Disable Load Balancer";
        }
    }
}
