/*
 * Handles removing selected machines from the organization. On invocation it asks the user to
 * confirm with a warning prompt and cancels unless the answer is Yes. Its creation hook marks
 * every creation event as cancelled.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RemoveMachineFromOrgEventHandler : EngineActionEventHandler
    {
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);
            List<paRepositoryRecord> machines = new List<paRepositoryRecord>();
            // The foreach casts each selected record to paRepositoryRecord, so any other type
            // throws InvalidCastException.
            foreach (paRepositoryRecord r in e.SelectedRecords)
            {
                machines.Add(r);
            }

            // An empty selection returns before any prompt is shown.
            if (machines == null || machines.Count == 0)
                return;

            // string.Format produces the path SOFTWARE\CalnoRix\ZalriVio\Console, and
            // SaveCacheOnlyFor tags the reply with Yes.
            CachedPromptReply reply = new CachedPromptReply()
            {
                Path = string.Format(@"SOFTWARE\CalnoRix\{0}\Console", "ZalriVio"),
                Name = "RemoveComputerFromOrgSkipShow",
                SaveCacheOnlyFor = UserOptions.Yes
            };
            UserOptions result = e.Prompt("You are about to remove the selected machine/s from your ZalriVio organization. You can re-add them and " +
                "change their organizational assignment later using the “Add Machines” wizard.\r\n" +
                "Are you sure you would like to proceed with the removal ?",
                "Remove machine from organization", PromptLevel.Warn, UserOptions.Yes | UserOptions.No | UserOptions.Cancel, reply);

            // Both No and Cancel lead here, cancelling the action with the reason "User aborted".
            if (UserOptions.Yes != result)
            {
                e.Cancel = true;
                e.CancleReason = "User aborted";
                return;
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Cancel is set first and never cleared, and the base OnActionCreated is not called.
            e.Cancel = true;
            try
            {
                var r = e.Record;
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, sxDebug.GetRecursiveException(ex));
            }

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
