/*
 * Sets the EnableConnectionServer command on a created action after the Horizon base fills in its
 * connection and record ids; when no connection record resolves, it returns without the command or
 * the base call.
 */
using paActions = ZalriVio.Client.BLL.Business.paActions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class EnableConnectionServerEventHandler : HorizonActionEventHandler
    {
        #region Overrides
        public override void OnActionCreated(paActions.ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e)) return;

            e.Action.SetProperty("Command", "EnableConnectionServer");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Enable Connection Server";
        }
        #endregion
    }
}
