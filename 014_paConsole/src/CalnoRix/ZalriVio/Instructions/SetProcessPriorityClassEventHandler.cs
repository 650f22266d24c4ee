/*
 * Prepares a process priority-class change with a selection UI. When invoked on selected records,
 * it preselects the current priority of the first record in the priorityclass property. On each
 * action's creation the process pid is written into that action.
 */
using System;
using log4net;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SetProcessPriorityClassEventHandler : ActionEventHandler
    {
        public SetProcessPriorityClassEventHandler()
        { }

        /// <summary>
        /// Logger identified by a fixed name rather than by type.
        /// </summary>
        private static readonly ILog M = LogManager.GetLogger("Instructions.SetProcessPriorityClass");
        
        public override ActionPropertyBag CreateDefaultActionPropertyBag() 
        {
            ActionPropertyBag oPropertyBag = base.CreateDefaultActionPropertyBag();
            try
            {
                ActionProperty oPid = new ActionProperty("pid", ActionPropertyType.Int, false, "The process id to kill.");
                oPropertyBag.AddOrEdit(oPid);

                ActionProperty oPriorityClass = new ActionProperty("priorityclass", ActionPropertyType.String, false, "The new process piority class.");
                oPropertyBag.AddOrEdit(oPriorityClass);
            }
            catch (Exception ex)
            {
                // Failures are logged as an error and the partial bag is returned.
                M.Error(string.Format("Unexpected error occurred during prepare default bag for kill process worker.\r\n" +
                    "Error: {0}", ex.Message));
            }

            return oPropertyBag; 
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Only the first selected record is inspected; the break stops after it. If that
            // record is not a process, the whole operation is cancelled.
            foreach (var process in e.SelectedRecords)
            {
                paProcessRecord oProcess = process as paProcessRecord;
                if (oProcess == null)
                {
                    e.Cancel = true;
                    return;
                }

                ActionProperty oPriorityClass;
                if(e.PropertyBag.TryGetValue("priorityclass", out oPriorityClass))
                {
                    // The record's ePriority enum value is stored as its integer, so the UI opens
                    // on the process's current class.
                    oPriorityClass.SetValue(Convert.ToInt32(oProcess.oData.GetPropertyValue<e_ProcessPriorityClass>("ePriority")));
                }

                break;
            }

            
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paProcessRecord oProcess = e.Record as paProcessRecord;

            if (oProcess == null)
            {
                return;
            }

            // Each created action receives the pid of its own process record; non-process records
            // are skipped.
            e.Action.SetProperty("pid", oProcess.oData.iPID);
        }

		public override void OnActionDone(paAction oAction) 
		{ }

		public override IActionUIComponent GetUIComponent()
		{
            return new paConsole.UI.ActionsUIComponents.Process.ucSetProcessPriorityClass();
		}

		public override bool HasUIComponent
		{
			get { return true; }
		}
    }
}
