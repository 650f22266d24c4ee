/*
 * Sets the DisableRdsServer command after the Horizon base resolves connection and machine ids,
 * and shows the bare title "Disable"; with no connection record it stops before the command and
 * base call.
 */
using paActions = ZalriVio.Client.BLL.Business.paActions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableRdsServerEventHandler : HorizonActionEventHandler
    {
        #region Overrides
        public override void OnActionCreated(paActions.ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e)) return;

            e.Action.SetProperty("Command", "DisableRdsServer");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Disable";
        }
        #endregion
    }
}
