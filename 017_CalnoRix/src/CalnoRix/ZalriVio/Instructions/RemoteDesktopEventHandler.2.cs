/*
 * Handles remote desktop requests by switching the user interface to the RDP view for a machine
 * instead of running an action. The invoked operation is hidden from the progress bar and every
 * created action is cancelled. The view switch happens only for machine records, and only when a
 * UI manager is stored under "uiManager".
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Provides event handling for action of type RemoteDesktop.
    /// </summary>
    public class RemoteDesktopEventHandler : ActionEventHandler
    {
        public RemoteDesktopEventHandler()
            : base()
        {
        }

        /// <summary>
        /// Only hides the operation from the action progress bar; the base handler is not called
        /// here.
        /// </summary>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            e.Operation.DismissFromActionProgressBar = true;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            IUIManager oUI = CalnoRix.ZalriVio.Instructions.InstructionFactory.CreateFactory().GetStoredObject("uiManager") as IUIManager;
            // Non-machine records and a missing UI manager skip the view switch, but the action is
            // still cancelled below.
            if (e.Record is paMachineRecord)
            {
                paMachineRecord oMachineRecord = e.Record as paMachineRecord;

                if (oUI != null && oMachineRecord != null)
                {
                    try
                    {
                        // A failed permission evaluation propagates and stops the switch. Any
                        // other error during evaluation is logged and the switch goes ahead.
                        SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(oMachineRecord.SecurableRecord, e.Action.InstructionId);
                    }
                    catch (EvaluationFailedException ex)
                    {
                        throw ex;
                    }
                    catch (Exception ex)
                    {
                        sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during monitor machines permission evaluation.\r\n" + sxDebug.GetRecursiveException(ex));
                    }

                    System.Collections.Generic.List<paRepositoryRecord> paRecords = new System.Collections.Generic.List<paRepositoryRecord>();
                    paRecords.Add(oMachineRecord);

                    // The machine is passed as a one-item list, the form SwitchToView takes.
                    oUI.SwitchToView(Client.Enums.eUserView.RDP, paRecords);
                }
            }

            // Cancelling here means the request never becomes an action to execute, whatever the
            // record type.
            e.Cancel = true; // No need to create actions. 
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }
    }
}
