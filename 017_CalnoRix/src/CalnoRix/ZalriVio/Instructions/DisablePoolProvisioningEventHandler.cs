/*
 * Writes Command "DisablePoolProvisioning" into a created Horizon action and passes it on to the
 * base handler, provided GetActionProperties(e) returns true; otherwise the method returns before
 * either step runs.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class DisablePoolProvisioningEventHandler : HorizonActionEventHandler
    {
        public DisablePoolProvisioningEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "DisablePoolProvisioning");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Disable Pool Provisioning";
    }
}
