/*
 * Configures an action that blocks a named process and shows the user a message when they try to
 * start it, by declaring its inputs and its default property bag. The signature and the bag both
 * use the names processName and message, so renaming one side means renaming the other.
 * OnActionCreated has an empty body, so the base implementation does not run on creation.
 */
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Linq;

namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableProcessExecutionEventHandler : ActionEventHandler
    {
        public DisableProcessExecutionEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            SignatureBuilder sb = new SignatureBuilder();
            ActionParameter p1 = new ActionParameter("processName");

            // The pattern accepts 1 to 180 characters. "Access denied" passes, but an empty
            // message fails, and so does a 181-character message. Text with a line break between
            // two lines also fails, because "." does not match "\n".
            ActionParameter p2 = new ActionParameter("message")
            {
                Validator = new TextValidator { ValidationRegex = "^.{1,180}$" }
            };

            return sb.In(p1).In(p2);
        }
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            // The action's own properties go in before the base defaults, so they win on a name
            // clash. If any step throws, the error is traced and the partly filled bag is still
            // returned.
            try
            {
                ActionProperty processName = new ActionProperty("processName", ActionPropertyType.String, false, "The name of the process.");
                propertyBag.AddOrEdit(processName);
                ActionProperty message = new ActionProperty("message", ActionPropertyType.String, false, "The message to show the user when he tries to start the blocked process.");
                propertyBag.AddOrEdit(message);
                //copy all properties from base
                foreach (ActionProperty property in base.CreateDefaultActionPropertyBag().Values)
                {
                    //check if property already added by the action, in order to keep defaults
                    if (!propertyBag.ContainsKey(property.Name.ToLower()))
                    {
                        propertyBag.AddOrEdit(property);
                    }
                }
            }
            catch (Exception exc)
            {
                sxTrace.WriteEvent(TraceEventType.Error, String.Format("Unexpected error occurred during create propety bag for Disable Process./r/nError: {0}", exc.Message));
            }
            return propertyBag;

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
