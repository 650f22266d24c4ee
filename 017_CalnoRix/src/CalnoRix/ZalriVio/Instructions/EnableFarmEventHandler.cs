/*
 * Stores the "EnableFarm" command on a created Horizon action and defers to the base handler,
 * provided GetActionProperties(e) returns true; on false nothing further runs, and the title is
 * fixed.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class EnableFarmEventHandler : HorizonActionEventHandler
    {
        public EnableFarmEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "EnableFarm");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Enable Horizon Farm";
    }
}
