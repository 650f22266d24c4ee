/*
 * Stores Command "DisableHorizonApplicationPool" on a created Horizon action and forwards it to
 * the base OnActionCreated, but only when GetActionProperties(e) returns true; on false the
 * handler returns early and leaves Command unset.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableHorizonApplicationPoolEventHandler : HorizonActionEventHandler
    {
        public DisableHorizonApplicationPoolEventHandler() : base()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "DisableHorizonApplicationPool");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId) => "Disable Horizon Application Pool";
    }
}
