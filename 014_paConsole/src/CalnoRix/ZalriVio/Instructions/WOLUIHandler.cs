/*
 * Prepares a wake-on-LAN request from the machines selected in the console. EvaluateRecords keeps
 * only machine records that have MAC addresses, checks a permission for each one, and gathers
 * their addresses into the "macs" value of the event's property bag. The addresses of every
 * permitted machine are registered with a progress dialog that opens on first use, and
 * OnActionDone asks that dialog to recheck statuses. OnActionCreated does no work. Permission
 * denials are combined into one warning, shown by the dialog if it exists and by a message box
 * otherwise.
 */
using paConsole.UI;
using paConsole.UI.actions.ActionsUIComponents;
using paConsole.UI.ActionsUIComponents;
using paConsole.UI.ActionsUIComponents.WOLProgress;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using CalnoRix.General.libZalriVio;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Instructions
{
    public class WOLUIHandler : ConsoleUIHandlerBase, IWOLUIHandler
    {
        #region Constructor
        public WOLUIHandler(string instructionId) : base(instructionId) { }
        #endregion

        #region Private Static Members

        /// <summary>
        /// The lock is static, so dialog lookup and registration are serialized across all
        /// instances of this handler.
        /// </summary>
        private static object locker = new object();
        #endregion

        #region Public Methods

        public override void OnActionDone(paAction oAction)
        {
            WOLProgressDialog wOLProgressDialog = this.GetReportForm() as WOLProgressDialog;
            if (wOLProgressDialog != null)
                wOLProgressDialog.CheckStatuses();
        }

        /// <summary>
        /// Does nothing, because machines are registered in EvaluateRecords instead.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        { }

        public void EvaluateRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            string macs = string.Empty;
            // Throws ActionAbortedException when no selected machine has addresses, so the rest of
            // the method never runs in that case.
            List<paMachineRecord> list = this.SelectedMachinesWithMac(e);

            StringBuilder sb = new StringBuilder();
            foreach (paMachineRecord m in list)
            {
                if (m != null && TryEvaluate(m, sb))
                {
                    // MACAddresses is non-empty here because SelectedMachinesWithMac has already
                    // filtered the list, so no null guard is needed before Split.
                    string[] macsArr = m.MACAddresses.Split(';');
                    int len = macsArr.Length;
                    for (int i = 0; i < len; i++)
                    {
                        if (!string.IsNullOrEmpty(macsArr[i]))
                        {
                            macs += macsArr[i] + ";";
                        }
                    }
                    lock (locker)
                    {
                        WOLProgressDialog wOLProgressDialog = this.GetReportForm() as WOLProgressDialog;
                        if (wOLProgressDialog == null)
                        {
                            ShowReportForm<WOLProgressDialog>();
                            wOLProgressDialog = this.GetReportForm() as WOLProgressDialog;
                            if (wOLProgressDialog != null)
                            {
                                // The UI manager is looked up only when the dialog is first
                                // created, to initialize the dialog with the engine.
                                var thisUIManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as paConsole.UI.ZalriVioUIManager;
                                wOLProgressDialog.Init(thisUIManager.Engine);
                            }
                        }
                        // Every entry uses the operation's record id and action id. The individual
                        // machine is identified by sName and oGuid.
                        int recordId = e.Operation.RecordId;

                        if (len > 0)
                        {
                            for (int i = 0; i < len; i++)
                            {
                                if (!string.IsNullOrEmpty(macsArr[i]))
                                {
                                    wOLProgressDialog.AddNewMachineOperation(e.Operation.ActionId, m.sName, macsArr[i], recordId, m.oGuid);
                                }
                            }
                        }
                        else if (len == 0)
                        {
                            wOLProgressDialog.AddNewMachineOperation(e.Operation.ActionId, m.sName, string.Empty, recordId, m.oGuid);
                        }
                    }

                }
            }
            // For example, addresses "AA;BB" and "CC" build "AA;BB;CC;", and "AA;BB;CC" is stored
            // after trimming.
            e.PropertyBag.TrySetValue("macs", macs.TrimEnd(';'));
            var reportForm = this.GetReportForm() as WOLProgressDialog;
            if (reportForm != null)
            {
                reportForm.SetEvaluationFailed(sb.ToString());
            }
            else
            {
                this.SetEvaluationFailed(sb.ToString());
            }
        }


        public void SetEvaluationFailed(string msg)
        {
            if (!String.IsNullOrEmpty(msg))
            {
                MessageBox.Show(msg, "Security Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }



        #endregion

        #region Internal Methods

        bool TryEvaluate(paMachineRecord m, StringBuilder sb)
        {
            try
            {

                SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(m.SecurableRecord, "6fd861e8-31db-4575-8240-1ba370f0899e", null);
                return true;
            }
            catch (EvaluationFailedException ex)
            {
                sb.AppendLine(ex.Message);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during monitor machines permission evaluation.\r\n" + sxDebug.GetRecursiveException(ex));
            }
            return false;
        }

        /// <summary>
        /// Keeps the selected items that are machine records with a non-empty MAC list. If anything
        /// was dropped, it replaces e.SelectedRecords with the filtered list. For example, three
        /// selected items where one has no MAC give two records and a replaced selection.
        /// </summary>
        List<paMachineRecord> SelectedMachinesWithMac(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            var machinesWithMacs = new List<paMachineRecord>();

            bool removed = false;

            foreach (object obj in e.SelectedRecords)
            {
                var m = obj as paMachineRecord;
                if (m != null && !string.IsNullOrEmpty(m.MACAddresses))
                {
                    machinesWithMacs.Add(m);
                }
                else
                {
                    removed = true;
                }
            }

            // An empty result aborts the whole action with an explanation instead of continuing
            // with nothing to wake.
            if (machinesWithMacs.Count == 0)
            {
                throw new ActionAbortedException("None of the selected machines has a MAC address set. ZalriVio needs at least one sucessfull connection to the target machine in order to invoke this action.");
            }

            // The selection is left untouched when every item qualified.
            if (removed) { e.SelectedRecords = machinesWithMacs; }

            return machinesWithMacs;
        }
        #endregion

    }
}
