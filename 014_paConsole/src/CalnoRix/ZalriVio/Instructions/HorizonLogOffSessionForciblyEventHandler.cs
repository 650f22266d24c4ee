using paActions = ZalriVio.Client.BLL.Business.paActions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class HorizonLogOffSessionForciblyEventHandler : HorizonActionEventHandler
    {
        #region Overrides
        public override void OnActionCreated(paActions.ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e)) return;

            e.Action.SetProperty("Command", "LogOffSessionForcibly");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Log off session forcibly";
        }
        #endregion
    }
}
