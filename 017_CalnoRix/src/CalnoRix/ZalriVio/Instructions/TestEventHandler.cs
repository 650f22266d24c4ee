/*
 * Defines a test instruction whose request and response text properties are added ahead of the
 * base properties. When the action finishes, the response text is shown in a message box.
 */
using System;
using CalnoRix.ZalriVio.Client.Actions.Instructions;
using System.Windows.Forms;
using CalnoRix.General;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client.Actions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class TestEventHandler : ActionEventHandler
    {
        public TestEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty oActionProperty1 = new ActionProperty("request", ActionPropertyType.Text, false, "The request description.");
                oPropertyBag.AddOrEdit(oActionProperty1);

                ActionProperty oActionProperty2 = new ActionProperty("response", ActionPropertyType.Text, false, "The response description.");
                oPropertyBag.AddOrEdit(oActionProperty2);

                // A base property is added only when no entry exists under its lowercased name.
                // The switch has only a default branch, so every such property is added.
                foreach (ActionProperty oActionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oPropertyBag.ContainsKey(oActionProperty.Name.ToLower()))
                    {
                        switch (oActionProperty.Name.ToLower())
                        {
                            default:
                                oPropertyBag.AddOrEdit(oActionProperty);
                                break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged as a warning, and whatever was added before it is
                // returned.
                sxTrace.WriteEvent(TraceEventType.Warning,
                    "Unexpected error occurred during create propety bag for test./r/nError: " + exc.Message);
            }

            return oPropertyBag;
        }

        public override void OnActionDone(paAction oAction)
        {
              // The value is cast with as, so a response that is not a string yields null.
              // MessageBox.Show is modal and blocks the calling thread until the user closes the
              // box.
              DialogResult result = MessageBox.Show(oAction.GetProperty("response") as string);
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
