/*
 * Sets the EnablePoolProvisioning command on a created action after the Horizon base fills in its
 * connection and ids; when no connection record resolves, it returns without the command or the
 * base call.
 */
using paActions = ZalriVio.Client.BLL.Business.paActions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class EnablePoolProvisioningEventHandler : HorizonActionEventHandler
    {
        #region Overrides
        public override void OnActionCreated(paActions.ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e)) return;

            e.Action.SetProperty("Command", "EnablePoolProvisioning");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Enable Pool Provisioning";
        }
        #endregion
    }
}
