using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionEventHandlers.NetScaler
{
    /// <summary>
    /// Performed from the <b>Disable LB Service Group</b> context menu action.
    /// </summary>
    public class DisableLBServiceGroupEventHandler : NetScalerActionEventHandler
    {
        public DisableLBServiceGroupEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // If the record or its connection is missing, the action gets no command and the base
            // handler is not reached.
            if (!GetActionProperties(e))
                return;
            
            // Command names are matched by string, so the spelling here must stay in step with the
            // worker.
            e.Action.SetProperty("Command", "DisableLBServiceGroup");
            
            base.OnActionCreated(e);
        }

        /// <summary>
        /// Gets the action title.
        /// </summary>
        /// <param name="instructionId">The instruction id.</param>
        /// <returns></returns>
        public override string GetActionTitle(string instructionId)
        {
            return "Disable LB Service Group";
        }
    }
}
