/*
 * Handles the wake-on-LAN instruction. Invocation hides it from the action progress bar. Its
 * signature takes machine GUIDs as one semicolon-separated string. Its default properties hold the
 * selected machine record GUIDs and a MAC address list, ahead of the base properties. Both
 * creation and completion are passed straight to ActionInteractionHandler.
 */
using System;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Actions.Instructions;
using CalnoRix.ZalriVio.Client.Actions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SendWOLSignalEventHandler : ActionEventHandler
    {
        public SendWOLSignalEventHandler() : base() { }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            e.Operation.DismissFromActionProgressBar = true;
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            SignatureBuilder oSignatureBuilder =
                   new SignatureBuilder().In(new ActionParameter() { Name = "machineKeys", ParameterType = ActionUIParameterType.String, Description = "Guids of managed computers seperated by semicolon (;)" });

            return oSignatureBuilder;
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty oActionProperty1 = new ActionProperty("machineRecords", ActionPropertyType.Text, false, "The selected machine records guids.");
                oPropertyBag.AddOrEdit(oActionProperty1);

                ActionProperty oActionProperty2 = new ActionProperty("macs", ActionPropertyType.String, false, "The mac adresses list to 'Wake On LAN'.");
                oPropertyBag.AddOrEdit(oActionProperty2);

                // Base properties are merged only when no entry exists under their lowercased
                // name, so the two definitions above win.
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
                // Errors are logged as a warning, and the bag built so far is still returned.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Get Screenshot./r/nError: " + exc.Message);

            }

            return oPropertyBag;
        }


        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Unlike the shutdown and message handlers, no property gates this hand-off.
            ActionInteractionHandler.OnActionCreated(e);
        }


        public override void OnActionDone(paAction oAction)
        {
            ActionInteractionHandler.OnActionDone(oAction);
        }

        public override bool HasUIComponent
        {
            get
            {
                return true;
            }
        }
    }
}
