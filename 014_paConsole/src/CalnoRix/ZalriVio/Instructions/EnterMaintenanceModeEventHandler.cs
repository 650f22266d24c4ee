/*
 * Sets the EnterMaintenanceMode command, titled "Enable Maintenance Mode", after the Horizon base
 * resolves connection and machine ids; with no connection record it returns without the command or
 * base call.
 */
using paActions = ZalriVio.Client.BLL.Business.paActions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class EnterMaintenanceModeEventHandler : HorizonActionEventHandler
    {
        #region Overrides
        public override void OnActionCreated(paActions.ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e)) return;

            e.Action.SetProperty("Command", "EnterMaintenanceMode");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Enable Maintenance Mode";
        }
        #endregion
    }
}
