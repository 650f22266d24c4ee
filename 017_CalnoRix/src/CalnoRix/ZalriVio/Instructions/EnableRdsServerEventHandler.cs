/*
 * Gives a created Horizon action the Command "EnableRdsServer" and then calls the base handler,
 * only after GetActionProperties(e) succeeds; a false result leaves the action without a command.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class EnableRdsServerEventHandler : HorizonActionEventHandler
    {
        public EnableRdsServerEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "EnableRdsServer");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Enable RDS Server";
    }
}
