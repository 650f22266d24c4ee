/*
 * Handles the kill-process action. The action's default bag gets a string "pid" property. If any
 * selected process runs under the LocalSystem account, the user must confirm before it goes ahead.
 * Each created action then gets its process record's pid. OnActionInvokedOnSelectedRecords runs
 * once over the whole selection and can cancel it, and OnActionCreated fills in the pid record by
 * record.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System.Security.Principal;

namespace CalnoRix.ZalriVio.Instructions
{
    #region KillProcessEventHandler
    public class KillProcessEventHandler : ActionEventHandler
    {
        public KillProcessEventHandler() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The base bag is built first so its inherited properties stay. If adding pid throws,
            // the error is traced as Critical and the bag is still returned, possibly without pid.
            ActionPropertyBag ActionBag = base.CreateDefaultActionPropertyBag();

            //tell the trigger the input parameter
            try
            {

                ActionProperty prop = new ActionProperty("pid", ActionPropertyType.String, false, "The process id to kill.");

                ActionBag.AddOrEdit(prop);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Critical, string.Format("Unexpected error occurred during prepare default bag for kill process worker.\r\nError: {0}", ex.Message));
            }
            return ActionBag;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            List<paProcessRecord> localSystemOwnedProcesses = new List<paProcessRecord>();
            foreach (object item in e.SelectedRecords)
            {
                paProcessRecord? process = item as paProcessRecord;

                // The account SID string is parsed into a SecurityIdentifier and compared with the
                // well-known LocalSystem SID. Selected items that are not process records are
                // skipped.
                if (process != null && new SecurityIdentifier(process.oData.sAccountSid).IsWellKnown(WellKnownSidType.LocalSystemSid))
                {
                    localSystemOwnedProcesses.Add(process);
                }
            }

            if (localSystemOwnedProcesses.Count > 0)
            {
                StringBuilder processesStr = new StringBuilder();
                foreach (paProcessRecord process in localSystemOwnedProcesses)
                {
                    processesStr.AppendLine($"{process.oData.sName} (pid {process.oData.iPID})");
                }
                string dialogMsg = $"At least one of the processes you requested to terminate is owned by the system.\r\nTeriminating system processes can cause unpredictable results.\r\nProcesses in question:\r\n\r\n{processesStr.ToString()}\r\nAre you sure you want to Proceed?";

                // Any answer other than YES sets Cancel for this invocation, which covers every
                // selected record.
                if (e.Prompt(dialogMsg, "Kill Process", PromptLevel.Warning, UserOptions.YES | UserOptions.NO, null) != UserOptions.YES)
                {
                    e.Cancel = true;
                }
            }
        }

            public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paProcessRecord record = e.Record as paProcessRecord;
            // A record that is not a process gets no pid and is not marked for the interactive
            // view.
            if (record == null)
            {
                return;
            }
            else
            {

                //mark the new action to support interactive view
                ActionInteractionHandler.OnActionCreated(e);

                e.Action.SetProperty("pid", record.oData.iPID);
            }

        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    } 
    #endregion
}
