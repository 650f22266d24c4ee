using CalnoRix.ZalriVio.Client.Records;
using log4net;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SetProcessPriorityClassEventHandler: ActionEventHandler
    {
        public SetProcessPriorityClassEventHandler() { }

        #region ActionEventHandler implementation


        private static ILog log = log4net.LogManager.GetLogger("Instructions.SetProcessPriorityClass");

        /// <summary>
        /// When overridden in a derived class, create a property bag for the action of interest and pass it to the user input dialog along with its parameters</parameters>
        /// </summary>
        /// <returns></returns>

        public override void WriteInputParam(UserInputEventArgs e)
        {
            e_ProcessPriorityClass processPriorityClass;

            // A missing parameter defaults to "Normal". An unrecognised name throws rather than
            // falling back.
            if (!Enum.TryParse<e_ProcessPriorityClass>(Convert.ToString(e.Parameters.GetValueOrDefault("priorityclass", "Normal")), out processPriorityClass))
            {
                throw new System.ArgumentException("Invalid parameter for priority class");
            }

            // The enum value is stored as its numeric code.
            e.Config.SetProperty("priorityclass", Convert.ToUInt32(processPriorityClass));
        }

        /// <summary>
        /// When overridden in a derived class, prepare the default property bag.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag ActionBag = base.CreateDefaultActionPropertyBag();

            //tell the trigger the input parameters
            try
            {

                ActionProperty prop = new ActionProperty("pid", ActionPropertyType.Int32, false, "The process id to kill.");
                ActionBag.AddOrEdit(prop);

                prop = new ActionProperty("priorityclass", ActionPropertyType.String, false, "The new process piority class.");
                ActionBag.AddOrEdit(prop);

                prop = new ActionProperty("oldpriorityclass", ActionPropertyType.Int32, false, "The old process piority class.");
                ActionBag.AddOrEdit(prop);
            }
            catch (System.Exception ex)
            {
                log.Error(string.Format("Unexpected error occurred during prepare default bag for kill process worker.\r\nError: {0}", ex.Message));
            }
            return ActionBag;
        }

        /// <summary>
        /// Used for applying action changes per action.
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {

            // Only the first selected record is read. If that record is not a process, the whole
            // action is cancelled.
            foreach (object item in e.SelectedRecords)
            {
                paProcessRecord? process = item as paProcessRecord;

                if (process == null)
                {
                    e.Cancel = true;
                    return;
                }
                ActionProperty prop;
                if (e.PropertyBag.TryGetValue("priorityclass", out prop))
                {
                    // The first process's current priority is written into "priorityclass" as the
                    // value the dialog starts with.
                    prop.SetValue(Convert.ToInt32(process.oData.GetPropertyValue<e_ProcessPriorityClass>("ePriority")));
                }

                //just need one
                break;
            }
        }

        /// <summary>
        /// Add the pid to the startup parameters
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paProcessRecord? oProcess = e.Record as paProcessRecord;
            if (oProcess == null)
            {
                return;
            }
            e.Action.SetProperty("pid", oProcess.oData.iPID);
        }

        public override bool HasUIComponent {
            get { return true; }
        }

        #endregion

    }
}
