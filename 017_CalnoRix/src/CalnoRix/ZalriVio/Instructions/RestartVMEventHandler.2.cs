/*
 * Restarts a virtual machine. Interactive invocation prompts for credentials, with the
 * hypervisor's RunActionUserID as the default user, and keeps them in _keyChainItem. Creation
 * marks the action with the Restart operation before base.OnActionCreated adds credentials and VM
 * identifiers.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RestartVMEventHandler : VMPowerManagementBaseEventHandler
    {
        #region Action Events
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            if (!e.UserInteractive)
            {
                return;
            }

            paVirtualMachineRecord record = GetVirtualMachineRecord(e.SelectedRecords);
            KeyChainItem userCreds = e.PromptForCreds(Captions.VMPowerManagement.RestartVMServerPromptCaption, Messages.VMPowerManagement.RestartVMPromptMessage, record.Hypervisor.HypervisorConfiguration.RunActionUserID, false);
            if (userCreds == null)
            {
                e.Cancel = true;
                e.CancleReason = "User aborted";
                throw new ActionAbortedException("Operation aborted");
            }
            _keyChainItem = userCreds;

            // _keyChainItem is assigned before base.OnActionInvokedOnSelectedRecords runs, so the
            // base call sees the new credentials.
            base.OnActionInvokedOnSelectedRecords(e);
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty("operation", (int)VMPowerOperation.Restart);
            base.OnActionCreated(e);
        }
        #endregion
    }
}
