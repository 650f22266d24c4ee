/*
 * Gives a newly created Horizon action the Command "EnableHorizonApplicationPool" and forwards it
 * to the base OnActionCreated once GetActionProperties(e) returns true; a false result skips both
 * steps.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class EnableHorizonApplicationPoolEventHandler : HorizonActionEventHandler
    {
        public EnableHorizonApplicationPoolEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "EnableHorizonApplicationPool");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Enable Horizon Application Pool";
    }
}
