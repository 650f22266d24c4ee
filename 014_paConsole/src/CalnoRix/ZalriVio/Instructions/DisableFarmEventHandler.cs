/*
 * Sets the DisableFarm command on a created action after the Horizon base fills in connection and
 * farm ids; when no connection record resolves, it returns without the command or the base call.
 */
using paActions = ZalriVio.Client.BLL.Business.paActions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableFarmEventHandler : HorizonActionEventHandler
    {
        #region Overrides
        public override void OnActionCreated(paActions.ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e)) return;

            e.Action.SetProperty("Command", "DisableFarm");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Disable Horizon Farm";
        }
        #endregion
    }
}
