/*
 * Defines a test action whose request and response are provider outputs, and shows the response
 * text in a message box once the action is done.
 */
using System;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using System.Diagnostics;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Instructions
{
    public class TestEventHandler : ActionEventHandler
    {
        public TestEventHandler()
            : base()
        {
        }

        /// <summary>
        /// Adds the two outputs, then any base defaults whose lower-cased names are not already
        /// present. A failure is logged and the partial bag is returned.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();
            try
            {
                ActionProperty property = new ActionProperty("request", ActionPropertyType.PROVIDER_OUT, false, "The request description.");
                bag.AddOrEdit(property);

                ActionProperty responseProperty = new ActionProperty("response", ActionPropertyType.PROVIDER_OUT, false, "The response description.");
                bag.AddOrEdit(responseProperty);

                foreach (ActionProperty attr in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!bag.ContainsKey(attr.Name.ToLower()))
                        bag.AddOrEdit(attr);
                }
                
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for test./r/nError: " + e.Message);
            }

            return bag;
        }

        /// <summary>
        /// The message box is modal, so this call returns only after the user closes it.
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
            MessageBox.Show(oAction.GetProperty("response") as String);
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
