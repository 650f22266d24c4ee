/*
 * Sets the DisablePool command on a created action after the Horizon base fills in connection and
 * pool ids; when no connection record resolves, it returns without the command or the base call.
 */
using paActions = ZalriVio.Client.BLL.Business.paActions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableHorizonPoolEventHandler : HorizonActionEventHandler
    {
        #region Overrides
        public override void OnActionCreated(paActions.ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e)) return;

            e.Action.SetProperty("Command", "DisablePool");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Disable Horizon Pool";
        }
        #endregion
    }
}
