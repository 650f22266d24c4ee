/*
 * Writes Command "EnableFarmProvisioning" into a created Horizon action and calls the base
 * handler, but only when GetActionProperties(e) succeeds; otherwise the handler returns before
 * setting anything at all.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class EnableFarmProvisioningEventHandler : HorizonActionEventHandler
    {
        public EnableFarmProvisioningEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "EnableFarmProvisioning");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Enable Farm Provisioning";
    }
}
