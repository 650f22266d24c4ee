/*
 * Prepares the kill-process-by-name action. Its bag is the base defaults plus a processName
 * string. Creating the action from a process record stores that process's name in lowercase with
 * any trailing .exe removed.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class KillProcessByNameEventHandler : ActionEventHandler
    {
        public KillProcessByNameEventHandler() : base()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Unlike the other handlers here, the base bag is built first and processName is then
            // added onto it.
            ActionPropertyBag oProperties = base.CreateDefaultActionPropertyBag();

            try
            {
                var processNameProperty = new ActionProperty("processName", ActionPropertyType.String, false, "The process name to kill.");
                oProperties.AddOrEdit(processNameProperty);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, String.Format("Unexpected error occurred during prepare default bag for kill process by name worker.\r\nError: {0}", ex.Message));
            }
            return oProperties;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // A non-process record returns before ActionInteractionHandler runs and leaves
            // processName unset.
            if (!(e.Record is paProcessRecord process))
                return;

            ActionInteractionHandler.OnActionCreated(e);
            string processFileNameOnly = process.oData.sName.ToLower();
            // The test runs after lowercasing, so NOTEPAD.EXE becomes notepad, while a name
            // without .exe is kept whole.
            if (processFileNameOnly.EndsWith(".exe"))
            {
                processFileNameOnly = processFileNameOnly.Remove(processFileNameOnly.Length - 4);
            }

            e.Action.SetProperty("processName", processFileNameOnly);
        }

        public override bool HasUIComponent => false;
    }
}
