/*
 * Sets Command "EnterMaintenanceMode" on a created Horizon action and calls the base handler once
 * GetActionProperties(e) returns true; its fixed title reads "Enable Maintenance Mode".
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class EnterMaintenanceModeEventHandler : HorizonActionEventHandler
    {
        public EnterMaintenanceModeEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "EnterMaintenanceMode");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Enable Maintenance Mode";
    }
}
