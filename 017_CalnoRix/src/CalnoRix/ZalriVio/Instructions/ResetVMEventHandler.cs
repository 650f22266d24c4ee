using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Instructions.VMPowerManagement;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Security;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    ///     Represents Reset VM event handler.
    /// </summary>
    public class ResetVMEventHandler : VMPowerManagementBaseEventHandler
    {
        /// <summary>
        ///     The title.
        /// </summary>
        private const string TITLE = @"Force Reset VM";

        /// <summary>
        ///     The message.
        /// </summary>
        private const string MESSAGE =
            "You are about to Force Reset the selected VM, if you want to continue click Ok.";

        /// <summary>
        ///     Called when [action invoked on selected records].
        ///     Gets invoked when one or more records are selected over runtime and the user has in impact to evaluate the exact
        ///     records to run upon.
        ///     When this method is called the user had already specified his credentials (if requested)
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Non-interactive runs skip the prompt and the base call entirely.
            if (!e.UserInteractive) return;
            // An empty selection or a record with no associated VM throws ActionAbortedException
            // here.
            var vmRecord = GetVirtualMachineRecord(e.SelectedRecords);
            var keyChainItem =
                e.PromptForCreds(TITLE, MESSAGE,
                    vmRecord.Hypervisor.HypervisorConfiguration.RunActionUserID);

            // A dismissed prompt marks the event as cancelled and also throws, so the base handler
            // never runs.
            if (keyChainItem == null)
            {
                e.Cancel = true;
                e.CancleReason = "User aborted";
                throw new ActionAbortedException("Operation aborted");
            }

            // The credentials are stored on the handler instance for later steps of this action.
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
            // Sets the reset operation code before the base call fills in the host and VM
            // identifiers.
            e.Action.SetProperty("operation", (int)eVMPowerManagementAction.ResetVM);
            base.OnActionCreated(e);
        }
    } // type: ResetVMEventHandler
}
