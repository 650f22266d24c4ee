/*
 * Prepares a kill-by-name action from a selected process record. The default bag starts from the
 * inherited defaults and adds or edits processName. OnActionCreated runs ValidateSystemProcess on
 * the record's name, then stores that name in lower case without a trailing .exe. No UI control is
 * offered.
 */
using System;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using CalnoRix.ZalriVio.HelperLibs;

namespace CalnoRix.ZalriVio.Instructions
{
    public class KillProcessByNameEventHandler : ActionEventHandler
    {
        public KillProcessByNameEventHandler() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Starting from the base bag means AddOrEdit below replaces any inherited processName
            // entry instead of being skipped.
            ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();

            try
            {
                ActionProperty pidProperty = new ActionProperty("processName", ActionPropertyType.String, false, "The process name to kill.");
                bag.AddOrEdit(pidProperty);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning,
                    String.Format("Unexpected error occurred during prepare default bag for kill process by name worker.\r\nError: {0}", ex.Message)
                    );
            }

            return bag;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paProcessRecord processRecord;
            // Records other than process records leave the action untouched.
            processRecord = e.Record as paProcessRecord;
            if (processRecord == null)
                return;

            ValidateSystemProcess(e, processRecord.oData.sName);

            // Example: "Notepad.EXE" becomes "notepad.exe" and then "notepad". A name like
            // "tool.exe.bak" keeps its full text, because only a final .exe is cut.
            string name = processRecord.oData.sName.ToLower();
            // ends with .exe removed
            if (name.EndsWith(".exe"))
                name = name.Remove(name.Length - 4);

            e.Action.SetProperty("processName", name);
        }

        public override void OnActionDone(paAction oAction)
        {
        }

        public override IActionUIComponent GetUIComponent()
        {
            return (null);
        }

        public override bool HasUIComponent
        {
            get { return (false); }
        }
    }
}
