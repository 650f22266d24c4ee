/*
 * Sets Command "EnableConnectionServer" on a newly created Horizon action and passes it to the
 * base handler once GetActionProperties(e) succeeds; a false result returns early and skips both
 * steps.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class EnableConnectionServerEventHandler : HorizonActionEventHandler
    {
        public EnableConnectionServerEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "EnableConnectionServer");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Enable Connection Server";
    }
}
