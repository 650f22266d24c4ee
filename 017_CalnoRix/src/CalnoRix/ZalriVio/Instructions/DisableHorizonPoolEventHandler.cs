/*
 * Sets Command to "DisablePool" on a created Horizon action once GetActionProperties(e) succeeds,
 * then calls the base handler; a false result skips both steps and the action gets no command.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableHorizonPoolEventHandler : HorizonActionEventHandler
    {
        public DisableHorizonPoolEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "DisablePool");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Disable Horizon Pool";
    }
}
