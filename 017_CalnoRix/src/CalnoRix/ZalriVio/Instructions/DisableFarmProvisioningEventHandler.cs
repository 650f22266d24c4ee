/*
 * Marks a newly created Horizon action with Command "DisableFarmProvisioning" and passes it to the
 * base handler, skipping both steps when GetActionProperties(e) returns false; the title is the
 * same for every instruction id.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableFarmProvisioningEventHandler : HorizonActionEventHandler
    {
        public DisableFarmProvisioningEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "DisableFarmProvisioning");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Disable Farm Provisioning";
    }
}
