/*
 * Gives a created Horizon action the "DisableFarm" command and then defers to the base handler,
 * provided GetActionProperties(e) succeeds; a false result ends handling with neither step taken.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableFarmEventHandler : HorizonActionEventHandler
    {
        public DisableFarmEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "DisableFarm");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Disable Horizon Farm";
    }
}
