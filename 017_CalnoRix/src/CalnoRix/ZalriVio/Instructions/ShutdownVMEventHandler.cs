using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Instructions.VMPowerManagement;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.General;
using CalnoRix.Security;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    ///     Represents Shutdown Guest event handler.
    /// </summary>
    public class ShutdownVMEventHandler : VMPowerManagementBaseEventHandler
    {
        /// <summary>
        ///     The title.
        /// </summary>
        private const string TITLE = @"Shutdown Guest";

        /// <summary>
        ///     The message.
        /// </summary>
        private const string MESSAGE =
            @"You are about to Shutdown the selected " +
            @" Guest" +
            @", if you want to continue click Ok.";

        /// <summary>
        ///     Called when [action invoked on selected records].
        ///     Gets invoked when one or more records are selected over runtime and the user has in impact to evaluate the exact
        ///     records to run upon.
        ///     When this method is called the user had already specified his credentials (if requested)
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Non-interactive runs skip the prompt and the base call entirely, so no credentials
            // are collected here.
            if (!e.UserInteractive) return;
            var vmRecord = GetVirtualMachineRecord(e.SelectedRecords);
            // The prompt is pre-filled with the hypervisor's configured run-action user.
            var keyChainItem =
                e.PromptForCreds(TITLE, MESSAGE,
                    vmRecord.Hypervisor.HypervisorConfiguration.RunActionUserID);

            // A dismissed prompt both marks the event as cancelled and throws, so the base handler
            // is never reached.
            if (keyChainItem == null)
            {
                e.Cancel = true;
                e.CancleReason = "User aborted";
                throw new ActionAbortedException("Operation aborted");
            }

            // The chosen credentials are kept on the handler instance for later steps of this
            // action.
            _keyChainItem = keyChainItem;

            base.OnActionInvokedOnSelectedRecords(e);
        }


        /// <summary>
        ///     <para>
        ///         This method gets invoked when an action was created on client side and sent to server execution. Since the
        ///         action hasn't
        ///         been queued for execution yet it is still possible to cancel it. Note that multiple invocations of this method
        ///         may occur in
        ///         order to support multiple instances of atoimc records being run on (on the client side).
        ///     </para>
        /// </summary>
        /// <param name="e">Provides contextual data about the action</param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The operation must be set before the base call, because the base may cancel the
            // action or register it for disconnect.
            e.Action.SetProperty("operation", (int)eVMPowerManagementAction.ShutdownVM);
            base.OnActionCreated(e);
        }
    } // type: ShutdownVMEventHandler
}
