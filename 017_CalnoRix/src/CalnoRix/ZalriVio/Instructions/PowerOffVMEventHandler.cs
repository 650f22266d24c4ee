using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Desktops;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Instructions.VMPowerManagement;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.General;
using CalnoRix.Security;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    ///     Represents Force Power Off event handler.
    /// </summary>
    public class PowerOffVMEventHandler : VMPowerManagementBaseEventHandler
    {
        /// <summary>
        ///     The title.
        /// </summary>
        private const string TITLE =
            @"Force Power Off VM";

        /// <summary>
        ///     The message.
        /// </summary>
        private const string MESSAGE =
            @"You are about to Force Power Off the selected VM, if you want to continue click Ok.";

        /// <summary>
        ///     Called when [action invoked on selected records].
        ///     Gets invoked when one or more records are selected over runtime and the user has in impact to evaluate the exact
        ///     records to run upon.
        ///     When this method is called the user had already specified his credentials (if requested)
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Non-interactive runs return at once, with no prompt and no base call.
            if (!e.UserInteractive)
                return;

            // An empty selection or a record with no associated VM throws ActionAbortedException
            // here.
            var vmRecord = GetVirtualMachineRecord(e.SelectedRecords);

            var keyChainItem =
                e.PromptForCreds(TITLE, MESSAGE,
                    vmRecord.Hypervisor.HypervisorConfiguration.RunActionUserID);

            // A cancelled prompt sets the cancel flag and reason, then throws to stop the
            // invocation.
            if (keyChainItem == null)
            {
                e.Cancel = true;
                e.CancleReason = "User aborted";
                throw new ActionAbortedException("Operation aborted");
            }

            // The credentials are kept on the handler instance for the later steps of this action.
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
            // Sets the power-off operation code before the base call fills in the host and VM
            // identifiers.
            e.Action.SetProperty("operation", (int)eVMPowerManagementAction.PowerOffVM);
            base.OnActionCreated(e);
        }
    } 
}
