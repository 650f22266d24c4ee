/*
 * Stores Command "EnablePoolProvisioning" on a created Horizon action and passes it to the base
 * handler, provided GetActionProperties(e) returns true; otherwise it returns early and neither
 * step runs.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class EnablePoolProvisioningEventHandler : HorizonActionEventHandler
    {
        public EnablePoolProvisioningEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "EnablePoolProvisioning");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Enable Pool Provisioning";
    }
}
