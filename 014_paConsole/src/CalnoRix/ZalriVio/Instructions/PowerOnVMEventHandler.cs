/*
 * Handles powering on a selected guest. For hypervisors that are not of the Service type, it first
 * asks the user to pick credentials and keeps the choice for the base handler. Created actions are
 * tagged with the Enable operation.
 */
using System;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Hypervisors;
using paCommon;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
namespace CalnoRix.ZalriVio.Instructions
{
    public class PowerOnVMEventHandler : VMPowerManagementBaseEventHandler
    {
        private const string GI = "Power On Guest";
        private const string II = "You are about to Power the selected  Guest, if you want to continue click Ok."; 

        public PowerOnVMEventHandler()
        {
        }

        public override void OnActionInvokedOnSelectedRecords(
            ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Non-interactive invocations return here, so neither the dialog nor the base handler
            // runs.
            if (e.UserInteractive == false)
            {
                return;
            }

            paVirtualMachineRecord vmr = GetVirtualMachineRecord(e.SelectedRecords);

            // Service-type hypervisors skip the credential prompt and go straight to the base
            // handler.
            if (vmr.HypervisorType != ExtensionTypes.Service)
            {
                using (paConsole.UI.Dialogs.ChooseCredentialsDialog cc = new paConsole.UI.Dialogs.ChooseCredentialsDialog(GI, II, vmr.Hypervisor.HypervisorConfiguration.RunActionUserID, false))
                {
                    if (cc.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    {
                        // Cancelling only sets the flag, and the base handler is still called
                        // below with it set.
                        e.Cancel = true;
                    }
                    else
                    {
                        this._keyChainItem = cc.SelectedItem;
                        // The chosen key is written back, so the next prompt for this hypervisor
                        // preselects it.
                        vmr.Hypervisor.HypervisorConfiguration.RunActionUserID = this._keyChainItem.Key;
                    }
                }
            }
            base.OnActionInvokedOnSelectedRecords(e);
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The operation property is set before the base handler sees the action.
            e.Action.SetProperty("operation", paOperation.Enable);
            base.OnActionCreated(e);
        }
    }
}
