/*
 * Fills a screenshot action from a selected process record and supplies that action's property
 * defaults. OnActionCreated copies the process's session id, pid and a readable title into the
 * action. CreateDefaultActionPropertyBag declares pid ahead of the defaults inherited from
 * BaseSnapshotEventHandler.
 */
using System;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using CalnoRix.ZalriVio.HelperLibs;

namespace CalnoRix.ZalriVio.Instructions
{
    public class GetProcessScreenshotEventHandler : BaseSnapshotEventHandler
    {
        public GetProcessScreenshotEventHandler() { }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paProcessRecord processRecord;
            processRecord = e.Record as paProcessRecord;
            // Any record that is not a process record leaves the action unchanged.
            if (processRecord == null)
                return;

            e.Action.SetProperty("sessionId", processRecord.oData.iSessionID);
            e.Action.SetProperty("pid", processRecord.oData.iPID.ToString());
            // Example: name notepad.exe, pid 1234 and server SRV01 give the title "notepad.exe
            // (pid 1234) on SRV01".
            e.Action.SetProperty("title", string.Format("{0} (pid {1}) on {2}",
                processRecord.oData.sName, processRecord.oData.iPID, processRecord.oData.sServerName));
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                ActionProperty actionProperty = new ActionProperty("pid", ActionPropertyType.String, false, "The process id.");
                bag.AddOrEdit(actionProperty);

                // A base default is added only when no property with its lowercased name is
                // already present, so the pid entry above takes precedence.
                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                    if (!bag.ContainsKey(prop.Name.ToLower()))
                        bag.AddOrEdit(prop);
            }
            catch (Exception ex)
            {
                // On failure the warning is logged and the bag is still returned, holding whatever
                // was added before the exception.
                sxTrace.WriteEvent(TraceEventType.Warning,
                    "Unexpected error occurred during create propety bag for Get Screenshot./r/nError: " +
                    ex.Message);
            }

            return bag;
        }

    }
}
