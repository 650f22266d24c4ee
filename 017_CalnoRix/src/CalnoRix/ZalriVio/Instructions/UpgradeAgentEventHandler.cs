/*
 * Sends the Upgrade agent operation after two checks on invocation. First, the user must confirm a
 * warning prompt. Second, at least one selected machine must be outside the Connecting, Ready and
 * Pending states. If no machine passes, the action is cancelled with the up-to-date message, and
 * that message is shown as an info prompt. The confirmation prompt is static so other handlers can
 * reuse it.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions
{
    public class UpgradeAgentEventHandler : ConsoleSideAgentControlActionEventHandler
    {
        public const string UPToDate = "All selected ZalriVio Agents are up to date.";

        public UpgradeAgentEventHandler()
        {
        }

        protected override AgentOperations GetOpCode()
        {
            return AgentOperations.Upgrade;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);

            // Declining cancels the action before any machine state is examined.
            if (!PromptUserToApproveUpgrade(e))
            {
                e.Cancel = true;
                return;
            }

            List<paMachineRecord> list = new List<paMachineRecord>();
            foreach (object selected in e.SelectedRecords)
            {
                // The as-cast yields null for records that are not paMachineRecord, and reading
                // eState on null throws, so every selected record must be a machine record.
                paMachineRecord node = selected as paMachineRecord;
                if (node.eState == eClientState.Connecting ||
                    node.eState == eClientState.Ready ||
                    node.eState == eClientState.Pending)
                    continue;
                list.Add(node);
            }

            // Only the count of kept machines matters here; for example, three selected Ready
            // machines give a count of 0 and cancel the action.
            if (list.Count == 0)
            {
                e.Cancel = true;
                e.CancleReason = UPToDate;

                e.Prompt(UPToDate, "Upgrade Agents", PromptLevel.Info, UserOptions.OK, null);
            }
        }

        public static bool PromptUserToApproveUpgrade(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            string message = "Please note that during the upgrade, these machines will be disconnected from all currently active ZalriVio consoles. " +
                "In addition, older versions in your environment will no longer be able to manage these computers. " +
                "Please click 'OK' to proceed with the upgrade, or 'Cancel' to abort the operation.";

            CachedPromptReply reply = new CachedPromptReply()
            {
                Path = @"Software\CalnoRix\ZalriVio\Instructions\UpgradeAgent",
                Name = "upgradeWarning",
                SaveCacheOnlyFor = UserOptions.OK
            };
            var result = e.Prompt(message, "ZalriVio", PromptLevel.Warning, UserOptions.OK | UserOptions.Cancel, reply);
            // Returns true only for OK; Cancel or any other reply returns false.
            return (UserOptions.OK == result);
        }
    }
}
