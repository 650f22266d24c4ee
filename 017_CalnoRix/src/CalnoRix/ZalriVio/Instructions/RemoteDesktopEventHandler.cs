/*
 * Opens a remote desktop view for one machine instead of running an instruction. On creation it
 * checks the security policy for the machine record and the instruction. If permission is granted
 * it switches the shared UI manager to the RDP view. In every case the action is cancelled, so
 * nothing is executed on the record.
 */
using System;
using System.Collections.Generic;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Actions;
using CalnoRix.ZalriVio.Client.Actions.Instructions;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Language;
using CalnoRix.ZalriVio.Client.Managers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RemoteDesktopEventHandler : ActionEventHandler
    {
        public RemoteDesktopEventHandler() : base() { }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Hides the operation from the action progress bar; base handling is not invoked.
            e.Operation.DismissFromActionProgressBar = true;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The UI manager is looked up among the factory's stored objects. A missing entry, or
            // one of another type, yields null, and then no view is opened.
            var uiManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as IUIManager;
            if (e.Record is paMachineRecord)
            {
                paMachineRecord machine = e.Record as paMachineRecord;
                if (uiManager != null && machine != null)
                {
                    bool dbPermission = false;
                    try
                    {
                        // Only EvaluationFailedException reaches the caller. Any other error is
                        // traced and leaves dbPermission false, which cancels the action.
                        dbPermission =
                            SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(machine.SecurableRecord,
                                e.Action.InstructionId, null, null);
                    }
                    catch (EvaluationFailedException exc)
                    {
                        throw exc;
                    }
                    catch (Exception exc)
                    {
                        sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during monitor machines permission evaluation.\r\n" + sxDebug.GetRecursiveException(exc));
                    }

                    if (!dbPermission)
                    {
                        e.Cancel = true; // Stop executing the instruction on the selected records
                        return;
                    }

   

                    List<paRepositoryRecord> monitorRecords = new List<paRepositoryRecord>();
                    // The view takes a list, which here holds just this one machine.
                    monitorRecords.Add(machine as paRepositoryRecord);

                    uiManager.SwitchToView(eUserView.RDP, monitorRecords);
                }
            }
            // This is reached for non-machine records, for a missing UI manager and after a
            // successful view switch alike.
            e.Cancel = true; // Stop executing the instruction on the selected records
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
