using System.Linq;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions.Hypervisors
{
    /// <summary>
    /// Exit host maintenance mode operation event action.
    /// </summary>
    public class DisableHostMaintenanceModeEventHandler : HostEventHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DisableHostMaintenanceModeEventHandler()
            : base()
        { }

        /// <summary>
        /// The action worker thread doWork
        /// </summary>
        /// <param name="e">DowWork argumnets</param>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Non-interactive runs return before prompting, so no credentials are collected and
            // the base is never invoked.
            if (!e.UserInteractive)
            {
                return;
            }

            // Create the message
            string sMessage = CreateMessage(e, "exit");

            paHostRecord oRecord = e.SelectedRecords.Cast<paHostRecord>().First();
            // The first selected host supplies the suggested user for the prompt, even when
            // several hypervisors are selected.
            var keyChainItem = e.PromptForCreds("ZalriVio - Disable Maintenance Mode", sMessage, oRecord.Hypervisor.HypervisorConfiguration.RunActionUserID,false);

            if (keyChainItem == null)
            {
                e.CancleReason = "User aborted";
                // Cancelling the prompt aborts by exception after recording the reason, so the
                // base handler does not run.
                throw new ActionAbortedException("Operation aborted");
            }
            else
            {
                // The chosen credentials are kept on the shared handler field for later steps of
                // this invocation.
                _keyChainItem = keyChainItem;
            }

            base.OnActionInvokedOnSelectedRecords(e);
        }

        /// <summary>
        /// On action created set the operation argument.
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The operation is set before calling the base so it is present even if the base
            // cancels afterwards.
            e.Action.SetProperty("operation", (int)Operations.ExitMaintenanceMode);

            base.OnActionCreated(e);
        }
    }
}
