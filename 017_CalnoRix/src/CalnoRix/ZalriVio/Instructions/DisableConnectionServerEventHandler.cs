/*
 * Sets the Command property of a newly created Horizon action to "DisableConnectionServer" and
 * hands the action to the base handler, but only after GetActionProperties(e) returns true;
 * otherwise nothing more happens.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableConnectionServerEventHandler : HorizonActionEventHandler
    {
        public DisableConnectionServerEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "DisableConnectionServer");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Disable Connection Server";
    }
}
