/*
 * Configures an action that re-enables a blocked process by name or, with a flag, all blocked
 * processes. The signature offers processname and a Boolean enableAll. WriteInputParam copies them
 * across, storing enableAll under isallprocess. CreateDefaultActionPropertyBag declares
 * processname and isallprocess before merging the base defaults. OnActionCreated is overridden
 * with an empty body, so the base version does not run.
 */
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Linq;

namespace CalnoRix.ZalriVio.Instructions
{
    public class EnableProcessExecutionEventHandler : ActionEventHandler
    {
        public EnableProcessExecutionEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            SignatureBuilder sb = new SignatureBuilder();

            ActionParameter p1 = new ActionParameter();
            p1.Name = "processname";
            p1.ParameterType = ActionUIParameterType.String;
            p1.Description = "";

            ActionParameter p2 = new ActionParameter();
            p2.Name = "enableAll";
            p2.ParameterType = ActionUIParameterType.Boolean;
            p2.Description = "";

            sb.In(p1).In(p2);
            return sb;
        }

        public override void WriteInputParam(UserInputEventArgs e)
        {
            e.CopyParam("processname");
            // The UI name enableAll and the property name isallprocess differ, and this call is
            // the only link between them in this class. Both strings must therefore match what the
            // signature and the bag declare.
            e.CopyParam("enableAll", "isallprocess", false);
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            // Because the action's two properties go in first, a base default with the same
            // lower-cased name is skipped. If the base call throws, the error is traced and the
            // bag comes back with just processname and isallprocess.
            try
            {
                ActionProperty processName = new ActionProperty("processname", ActionPropertyType.String, false, "The name of the process.");
                propertyBag.AddOrEdit(processName);
                ActionProperty enableAll = new ActionProperty("isallprocess", ActionPropertyType.String, false, "If value is true, all blocked processes will be enabled.");
                propertyBag.AddOrEdit(enableAll);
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
                sxTrace.WriteEvent(TraceEventType.Error, String.Format("Unexpected error occurred during create propety bag for Enable Process./r/nError: {0}", exc.Message));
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
