/*
 * Gives a created Horizon action the Command "DisableRdsServer" and then calls the base handler,
 * only after GetActionProperties(e) returns true; a false result ends handling with no command
 * set.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableRdsServerEventHandler : HorizonActionEventHandler
    {
        public DisableRdsServerEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "DisableRdsServer");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Disable RDS Server";
    }
}
