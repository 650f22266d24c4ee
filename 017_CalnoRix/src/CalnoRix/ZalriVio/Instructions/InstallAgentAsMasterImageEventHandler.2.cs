/*
 * Defines the agent-control action that installs an agent as a master image. It supplies the
 * InstallAsMasterImage opCode and asks the user to approve the upgrade.
 */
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

            // The base setup runs first. If the user does not approve, the operation is cancelled.
            if (!UpgradeAgentEventHandler.PromptUserToApproveUpgrade(e))
            {
                e.Cancel = true;
            }
        }
    }
}
