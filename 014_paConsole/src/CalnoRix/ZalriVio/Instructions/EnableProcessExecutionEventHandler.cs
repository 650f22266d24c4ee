using System;
using System.Windows.Forms;
using ZalriVio.Common.EventHandlers;
using paConsole.UI.ActionsUIComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Unblocks process launches, either one named process or, when isallprocess is true, all
    /// blocked ones.
    /// </summary>
    public class EnableProcessExecutionEventHandler : ActionEventHandler
    {
        /// <summary>
        /// constructor
        /// </summary>
        public EnableProcessExecutionEventHandler()
        {

        }
        /// <summary>
        /// Implementing all of the ActionEventHandler events — none of them are mandatory
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override void OnActionDone(paAction oAction)
        {
        }

        /// <summary>
        /// This function defines the property bag (collection of properies) that this action supports
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {

            // Errors are traced as a warning and the partly built bag is still returned.
            ActionPropertyBag PropertyBag = new ActionPropertyBag();
            try
            {
                // Both names here are all lowercase, unlike the camel-cased processName of the
                // blocking action, so the two actions' settings do not share keys.
                ActionProperty processname = new ActionProperty("processname", ActionPropertyType.String, false,
                    "The name of the process.");
                PropertyBag.AddOrEdit(processname);
                ActionProperty isallprocess = new ActionProperty("isallprocess", ActionPropertyType.String, false,
                    "If value is true, all blocked processes will be enabled.");
                PropertyBag.AddOrEdit(isallprocess);

                // go over the rest of DCAction's properies from the base class and add them to the new bag
                foreach (ActionProperty actionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    // A base property is added only if its lowercased name is not already present,
                    // so the two properties above are never replaced.
                    if (!PropertyBag.ContainsKey(actionProperty.Name.ToLower()))
                        PropertyBag.AddOrEdit(actionProperty);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Enable Process./r/nError: " + ex.Message);
            }
            return PropertyBag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // A new editor instance per call.
            return new ucUnblockProcessExecution();
        }

        /// <summary>
        /// Boolean flag that indicates whether this action supports a UI component at all or not
        /// </summary>
        public override bool HasUIComponent
        {
            get { return true; }
        }
    }
}
