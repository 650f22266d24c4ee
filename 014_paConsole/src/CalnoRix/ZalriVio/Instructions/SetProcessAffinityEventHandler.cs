/*
 * Prepares a process-affinity change that has a selection UI. When invoked on selected records, it
 * fills the shared property bag with a quoted, comma-separated list of process names and with the
 * processor count of the first process's machine. It also fills oldAffinity: the current affinity
 * when exactly one process is selected, otherwise -1. On each action's creation the record's pid
 * is stored in that action's bag. The bag declares pid, affinity, oldAffinity, processName and
 * processorsCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Actions.Workers.Process;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SetProcessAffinityEventHandler : ActionEventHandler
    {
        #region Logger

        /// <summary>
        /// Logger named after the declaring type.
        /// </summary>
        private static readonly ILog M = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Logger

        public SetProcessAffinityEventHandler()
        { 
        }
        
        public override ActionPropertyBag CreateDefaultActionPropertyBag() 
        {
            ActionPropertyBag oPropertyBag = base.CreateDefaultActionPropertyBag();
            try
            {
                ActionProperty oPid = new ActionProperty("pid", ActionPropertyType.Int, false, "The process id to kill.");
                oPropertyBag.AddOrEdit(oPid);

                ActionProperty oAffinity = new ActionProperty("affinity", ActionPropertyType.String, false, "The new process affinity.");
                oPropertyBag.AddOrEdit(oAffinity);

                ActionProperty oOldAffinity = new ActionProperty("oldAffinity", ActionPropertyType.Int, false, "The old process affinity.");
                oPropertyBag.AddOrEdit(oOldAffinity);

                ActionProperty oName = new ActionProperty("processName", ActionPropertyType.Int, false, "The process name.");
                oPropertyBag.AddOrEdit(oName);

                ActionProperty oProcCount = new ActionProperty("processorsCount", ActionPropertyType.Int, false, "The processors count.");
                oPropertyBag.AddOrEdit(oProcCount);
            }
            catch (Exception ex)
            {
                // A failure is logged as an error and the bag built so far is returned.
                M.Error(string.Format("Unexpected error occurred during prepare default bag for Set Process Affinity.\r\n" +
                    "Error: {0}", ex.Message));
            }

            return oPropertyBag; 
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // If SelectedRecords is not an ICollection of records, the cast yields null and the
            // method returns without filling anything.
            ICollection<paRecord> selectedRecords = e.SelectedRecords as ICollection<paRecord>;

            if (selectedRecords == null || selectedRecords.Count <= 0)
                return;

            string newProcessName = String.Empty;
            // Find the processes names
            foreach (var process in selectedRecords)
            {
                paProcessRecord currentProcess = process as paProcessRecord;
                if (currentProcess == null)
                {
                    // A single non-process record ends the method, so processName, processorsCount
                    // and oldAffinity all stay unset.
                    return;
                }

                newProcessName += "\"" + currentProcess.oData.sName + "\", ";
            }

            // Example: names a.exe and b.exe build "a.exe", "b.exe", with a trailing comma and
            // space; trimming spaces and commas from the end removes only that tail and stops at
            // the closing quote.
            newProcessName = newProcessName.TrimEnd(new char[] { ' ', ',' });

            e.PropertyBag.TrySetValue("processName", newProcessName);

            paProcessRecord capacityProcessRecord = selectedRecords.First() as paProcessRecord;
            if (capacityProcessRecord == null)
            {
                return;
            }

            RecordProperty cpuCount;
            // If the machine has no iCPUCount property, processorsCount is left as it was.
            if (capacityProcessRecord.oMachine.Properties.TryGetValue("iCPUCount", out cpuCount))
            {
                e.PropertyBag.TrySetValue("processorsCount", cpuCount.Value);
            }

            // Default value -1
            long oldAffinity = -1;

            // With several processes selected there is no single current affinity, so -1 is sent
            // instead.
            if (selectedRecords.Count == 1)
            {
                oldAffinity = capacityProcessRecord.oData.GetPropertyValue<ProcessAffinityClass>("sAffinity").GetAffinity();
            }

            e.PropertyBag.TrySetValue("oldAffinity", oldAffinity);
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paProcessRecord oProcess = e.Record as paProcessRecord;

            if (oProcess == null)
            {
                return;
            }

            // Runs per created action, so each action gets its own process's pid.
            e.Action.PropertyBag.TrySetValue("pid", oProcess.oData.iPID);            
        }

		public override void OnActionDone(paAction oAction) 
		{ }

		public override IActionUIComponent GetUIComponent()
		{
            return new paConsole.UI.ActionsUIComponents.Process.ucAffinitySelection();
		}

		public override bool HasUIComponent
		{
			get { return true; }
		}
    }
}
