/*
 * Guards and prepares the kill-by-pid action. When the action is invoked on selected rows,
 * OnActionInvokedOnSelectedRecords collects each process record whose owning account SID is
 * LocalSystem. If any are found, it asks for confirmation in a Yes/No warning dialog, and any
 * answer but Yes cancels the invocation. When an action is created for a process record,
 * OnActionCreated runs ValidateSystemProcess on the process name and stores the pid. The default
 * bag is the inherited one with a pid entry added or edited.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using System.Security.Principal;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using CalnoRix.ZalriVio.HelperLibs;

namespace CalnoRix.ZalriVio.Instructions
{
    public class KillProcessEventHandler : ActionEventHandler
    {
        public KillProcessEventHandler() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Starting from the base bag lets AddOrEdit below overwrite any inherited pid entry.
            ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();

            try
            {
                ActionProperty pidProperty = new ActionProperty("pid", ActionPropertyType.String, false, "The process id to kill.");
                bag.AddOrEdit(pidProperty);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning,
                    String.Format("Unexpected error occurred during prepare default bag for kill process worker.\r\nError: {0}", ex.Message)
                    );
            }

            return bag;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Records that are not process records are ignored. The SecurityIdentifier constructor
            // throws on a null or malformed SID string, and nothing here catches it.
            List<paProcessRecord> systemProcesses = new List<paProcessRecord>();
            foreach (object selectedRecord in e.SelectedRecords)
            {
                paProcessRecord processRecord = selectedRecord as paProcessRecord;
                if (processRecord != null && new SecurityIdentifier(processRecord.oData.sAccountSid).IsWellKnown(WellKnownSidType.LocalSystemSid))
                    systemProcesses.Add(processRecord);
            }

            // No dialog is shown when nothing in the selection runs as LocalSystem.
            if (systemProcesses.Count > 0)
            {
                StringBuilder processNames = new StringBuilder();
                foreach (paProcessRecord processRecord in systemProcesses)
                    processNames.AppendLine(String.Format("{0} (pid {1})", processRecord.oData.sName, processRecord.oData.iPID.ToString()));

                DialogResult result = MessageBoxEx.Show(
                    String.Format("At least one of the processes you requested to terminate is owned by the system.\r\nTeriminating system processes can cause unpredictable results.\r\nProcesses in question:\r\n\r\n{0}\r\nAre you sure you want to Proceed?", processNames.ToString()),
                    "Kill Process",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning
                    );
                // Only an explicit Yes lets the invocation continue. Cancel is set on the event
                // arguments, which cover all the selected records.
                if (result != DialogResult.Yes)
                    e.Cancel = true;
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paProcessRecord processRecord;
            processRecord = e.Record as paProcessRecord;
            if (processRecord == null)
                return;

            ValidateSystemProcess(e, processRecord.oData.sName);

            // The pid is stored as the record's numeric value.
            e.Action.SetProperty("pid", processRecord.oData.iPID);
        }

        public override void OnActionDone(paAction oAction)
        {
        }

        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
