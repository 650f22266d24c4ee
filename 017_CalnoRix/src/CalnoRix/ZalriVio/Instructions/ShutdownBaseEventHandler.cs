/*
 * Provides the shared base for shutdown-type instructions such as RebootEventHandler. It declares
 * the shutdown option, action id, operation code, viewResults and isAbort properties. Actions are
 * routed to ActionInteractionHandler at creation and completion only when viewResults is true.
 */
using System;
using CalnoRix.ZalriVio.Client.Base.Instructions;
using System.Diagnostics;
using CalnoRix.General;


namespace CalnoRix.ZalriVio.Instructions
{
    public class ShutdownBaseEventHandler : ActionEventHandler
    {
        public ShutdownBaseEventHandler() : base() { }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Convert.ToBoolean turns a missing value into false, so actions without viewResults
            // set skip the interaction handler both here and in OnActionDone.
            if (!Convert.ToBoolean(e.Action.GetProperty("viewResults")))
            {
                return;
            }
            ActionInteractionHandler.OnActionCreated(e);
        }

        public override void OnActionDone(paAction oAction)
        {
            if (Convert.ToBoolean(oAction.GetProperty("viewResults")))
            {
                ActionInteractionHandler.OnActionDone(oAction);
            }
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty oActionProperty1 = new ActionProperty("shutdownOption", ActionPropertyType.String, false, "The operation option.");
                oPropertyBag.AddOrEdit(oActionProperty1);

                ActionProperty oActionProperty2 = new ActionProperty("actionId", ActionPropertyType.Text, false, "The action id.");
                oPropertyBag.AddOrEdit(oActionProperty2);

                ActionProperty oActionProperty3 = new ActionProperty("operation", ActionPropertyType.String, false, "The operation code.");
                oPropertyBag.AddOrEdit(oActionProperty3);

                ActionProperty oActionProperty4 = new ActionProperty("viewResults", ActionPropertyType.Text, false, "If the value is true, the progress view will be shown.");
                oPropertyBag.AddOrEdit(oActionProperty4);

                // RebootEventHandler reads isAbort to decide whether to overwrite shutdownOption
                // and operation.
                ActionProperty oActionProperty5 = new ActionProperty("isAbort", ActionPropertyType.Text, false, "If the value is true, the operation is abort.");
                oPropertyBag.AddOrEdit(oActionProperty5);

                // Base properties are merged only when no entry exists under their lowercased
                // name, so the five definitions above win.
                foreach (ActionProperty oActionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oPropertyBag.ContainsKey(oActionProperty.Name.ToLower()))
                    {
                        oPropertyBag.AddOrEdit(oActionProperty);
                    }
                }
            }
            catch (Exception exc)
            {
                // Building errors are logged as a warning, and the partial bag is returned.
                sxTrace.WriteEvent(TraceEventType.Warning,
                    "Unexpected error occurred during create propety bag for Start Service./r/nError: " + exc.Message);
            }

 


            return oPropertyBag;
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
