/*
 * Sets Command "ExitMaintenanceMode" on a created Horizon action and calls the base handler once
 * GetActionProperties(e) returns true; its fixed title reads "Disable Maintenance Mode".
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class ExitMaintenanceModeEventHandler : HorizonActionEventHandler
    {
        public ExitMaintenanceModeEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "ExitMaintenanceMode");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Disable Maintenance Mode";
    }
}
