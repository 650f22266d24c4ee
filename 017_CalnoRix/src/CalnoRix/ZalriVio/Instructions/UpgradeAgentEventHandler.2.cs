/*
 * Runs the agent upgrade operation after user confirmation and only for machines that need it. The
 * invocation is cancelled if the user declines. Otherwise, machine records in the Connecting,
 * Ready or Pending states are set aside. If no machines remain, the invocation is cancelled and an
 * informational prompt is shown with the same text as the cancel reason.
 */
using CalnoRix.ZalriVio.Client.Records;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalnoRix.ZalriVio.Instructions
{
    public class UpgradeAgentEventHandler : ConsoleSideAgentControlActionEventHandler
    {
        public UpgradeAgentEventHandler()
        {
        }

        protected override AgentOperations GetOpCode() => AgentOperations.Upgrade;

        public override void OnActionInvokedOnSelectedRecords(
          ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);
            // The base handler runs first, and the approval prompt is shown before any state
            // filtering.
            if (!UpgradeAgentEventHandler.PromptUserToApproveUpgrade(e))
            {
                ((CancelEventArgs)e).Cancel = true;
            }
            else
            {
                List<paMachineRecord> paMachineRecordList = new List<paMachineRecord>();
                // Each selected record is treated as a paMachineRecord. Machines in any of the
                // three listed states are not counted, and at least one other machine lets the
                // upgrade continue.
                foreach (object selectedRecord in e.SelectedRecords)
                {
                    paMachineRecord paMachineRecord = selectedRecord as paMachineRecord;
                    if (paMachineRecord.eState != eClientState.Connecting && paMachineRecord.eState != eClientState.Ready && paMachineRecord.eState != eClientState.Pending)
                        paMachineRecordList.Add(paMachineRecord);
                }
                if (paMachineRecordList.Count != 0)
                    return;
                ((CancelEventArgs)e).Cancel = true;
                e.CancleReason = UpgradeAgentEventHandler.UPToDate;
                e.Prompt(UpgradeAgentEventHandler.UPToDate, "Upgrade Agents", PromptLevel.Info, UserOptions.Ok, null);
            }
        }

        /// <summary>
        /// Returns true only for an Ok reply; the cached reply is configured to save only Ok.
        /// </summary>
        public static bool PromptUserToApproveUpgrade(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            return e.Prompt("Please note that during the upgrade, these machines will be disconnected from all currently active ZalriVio consoles. In addition, older versions in your environment will no longer be able to manage these computers. Please click 'OK' to proceed with the upgrade, or 'Cancel' to abort the operation.", "ZalriVio", PromptLevel.Question, UserOptions.OkCancel, new CachedPromptReply()
            {
                Path = "Software\\CalnoRix\\ZalriVio\\Instructions\\UpgradeAgent",
                Name = "upgradeWarning",
                SaveCacheOnlyFor = UserOptions.Ok
            }) == UserOptions.Ok;
        }
    }
}
