/*
 * Sets Command to "EnablePool" on a created Horizon action after GetActionProperties(e) succeeds,
 * then calls the base handler; when that check returns false, neither step runs.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class EnableHorizonPoolEventHandler : HorizonActionEventHandler
    {
        public EnableHorizonPoolEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "EnablePool");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Enable Horizon Pool";
    }
}
