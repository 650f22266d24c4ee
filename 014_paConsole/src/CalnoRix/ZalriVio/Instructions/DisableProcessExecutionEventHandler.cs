using ZalriVio.Common.EventHandlers;
using paConsole.UI.ActionsUIComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Blocks launching a named process and carries the message shown to the user who tries to
    /// start it.
    /// </summary>
    public class DisableProcessExecutionEventHandler : ActionEventHandler
    {
        /// <summary>
        /// constructor
        /// </summary>
        public DisableProcessExecutionEventHandler()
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

            // On any exception the warning is traced and the bag built so far is returned,
            // possibly without the base properties.
            ActionPropertyBag PropertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty processName = new ActionProperty("processName", ActionPropertyType.String, false,
                    "The name of the process.");
                PropertyBag.AddOrEdit(processName);
                ActionProperty message = new ActionProperty("message", ActionPropertyType.String, false,
                    "The message to show the user when he tries to start the blocked process.");
                PropertyBag.AddOrEdit(message);
                // go over the rest of DCAction's properies from the base class and add them to the new bag
                foreach (ActionProperty actionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    // Base properties are merged only when no property of the same lowercased name
                    // already exists, keeping the two defined above.
                    if (!PropertyBag.ContainsKey(actionProperty.Name.ToLower()))
                        PropertyBag.AddOrEdit(actionProperty);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Disable Process./r/nError: " + ex.Message);
            }
            return PropertyBag;
        }


        public override IActionUIComponent GetUIComponent()
        {
            // A new editor is returned on every call.
            return new ucBlockProcessExecution();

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
