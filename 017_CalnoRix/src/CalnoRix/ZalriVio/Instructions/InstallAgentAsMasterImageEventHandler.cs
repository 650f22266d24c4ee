/*
 * Sends the InstallAsMasterImage agent operation. After the base invocation step it reuses the
 * upgrade handler's confirmation prompt and cancels the action unless the user chooses OK.
 */
using CalnoRix.ZalriVio;

namespace CalnoRix.ZalriVio.Instructions
{
    public class InstallAgentAsMasterImageEventHandler : ConsoleSideAgentControlActionEventHandler
    {
        protected override AgentOperations GetOpCode()
        {
            return AgentOperations.InstallAsMasterImage;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);

            if (!UpgradeAgentEventHandler.PromptUserToApproveUpgrade(e))
            {
                e.Cancel = true;
            }
        }
    }
}
