/*
 * Handles the console side of sending wake-on-LAN requests. When an action is created, each
 * machine id in its "machineRecords" list is resolved in the folder tree and checked against a
 * permission, and the non-empty MAC addresses of permitted machines are collected. Those addresses
 * are also registered with a shared progress dialog, which is opened when first needed and asked
 * to recheck statuses when the action finishes. The collected addresses are written back to the
 * action as a semicolon-joined "macs" value. Permission denials are combined into one message,
 * shown by the dialog or by a message box.
 */
using paConsole.UI;
using paConsole.UI.actions.ActionsUIComponents;
using paConsole.UI.ActionsUIComponents;
using paConsole.UI.ActionsUIComponents.WOLProgress;
using sZalriVio.UI.ActionsUIComponents;
using CalnoRix;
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
    public class SendWOLUIHandler : ConsoleUIHandlerBase
    {
        #region Constructor
        public SendWOLUIHandler(string instructionId)
            : base(instructionId)
        {
        }
        #endregion

        #region Private Static Members

        /// <summary>
        /// The lock is static, so dialog creation and registration are serialized across all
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

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paConsole.UI.ZalriVioUIManager thisUIManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as paConsole.UI.ZalriVioUIManager;

            string macs = string.Empty;

            // The property is expected to hold a List<Guid>. Ids that are not in the folder tree,
            // or that are not machine records, are skipped.
            List<Guid> list = e.Action.GetProperty("machineRecords") as List<Guid>;
            StringBuilder sb = new StringBuilder();
            foreach (Guid id in list)
            {
                paRepositoryRecord record = thisUIManager.Engine.FolderTree.Find(id);
                if (record != null)
                {
                    paMachineRecord m = record as paMachineRecord;
                    if (m != null)
                    {
                        // A machine that fails the permission check adds no MACs and no dialog
                        // entries. Its denial message accumulates in sb.
                        if (!TryEvaluate(m, sb))
                        {
                            continue;
                        }
                        string mac = m.MACAddresses ?? string.Empty;
                        // Split keeps empty entries, so "AA;BB;" gives three items with an empty
                        // last one. This is why empties are filtered both here and when
                        // registering.
                        string[] macsArr = mac.Split(';');
                        int len = macsArr.Length;
                        for (int i = 0; i < len; i++)
                        {
                            if (!string.IsNullOrEmpty(macsArr[i]))
                            {
                                // For "AA;BB;" this appends "AA;" and "BB;", and the TrimEnd after
                                // the loop removes the final separator.
                                macs += macsArr[i] + ";";
                            }
                        }
                        lock (locker)
                        {
                            WOLProgressDialog  wOLProgressDialog = this.GetReportForm() as WOLProgressDialog;
                            if (wOLProgressDialog == null)
                            {
                                // The form is fetched again after being shown, and it is bound to
                                // the engine through Init only at creation. Later machines reuse
                                // the same dialog.
                                ShowReportForm<WOLProgressDialog >();
                                wOLProgressDialog = this.GetReportForm() as WOLProgressDialog ;
                                if (wOLProgressDialog != null)
                                {
                                    wOLProgressDialog.Init(thisUIManager.Engine);
                                }
                            }
                            int recordId = e.Action.RecordId;

                            if (len > 0)
                            {
                                for (int i = 0; i < len; i++)
                                {
                                    if (!string.IsNullOrEmpty(macsArr[i]))
                                    {
                                        // Adds one dialog entry per non-empty address, all tagged
                                        // with this action's id and record id.
                                        wOLProgressDialog.AddNewMachineOperation(e.Action.ActionId, m.sName, macsArr[i], recordId, m.oGuid);
                                    }
                                }
                            }
                            else if (len == 0)
                            {
                                wOLProgressDialog.AddNewMachineOperation(e.Action.ActionId, m.sName, string.Empty, recordId, m.oGuid);
                            }
                        }
                    }
                }
            }
            // For example, machines with "AA;" and "BB" build "AA;BB;", and "AA;BB" is stored.
            e.Action.PropertyBag.TrySetValue("macs", macs.TrimEnd(';'));
            var reportForm = this.GetReportForm() as WOLProgressDialog;
            // Failures are reported once, after every machine has been processed. An empty message
            // makes SetEvaluationFailed do nothing.
            if (reportForm != null)
            {
                reportForm.SetEvaluationFailed(sb.ToString());
            }
            else
            {
                this.SetEvaluationFailed(sb.ToString());
            }
        }


        /// <summary>
        /// Shows a warning box only for non-empty text, so a call with no denials has no visible
        /// effect.
        /// </summary>
        public void SetEvaluationFailed(string msg)
        {
            if (!String.IsNullOrEmpty(msg))
            {
                MessageBox.Show(msg, "Security Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }



        #endregion
        #region Internal Methods

        /// <summary>
        /// Returns true only when the permission evaluation completes without throwing. A denial
        /// appends its message to sb for the user. Any other exception is traced as an error and
        /// also excludes the machine, but adds nothing to sb.
        /// </summary>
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
        #endregion

    }
}
