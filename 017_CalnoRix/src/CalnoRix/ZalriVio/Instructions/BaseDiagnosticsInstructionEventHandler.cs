/*
 * Base for the diagnostics handlers. It supplies the default property bag each diagnostics action
 * carries and a no-op OnActionCreated. The subclasses call that OnActionCreated after setting
 * diagnosticsArgs and diagnosticsType, each with its own type code and argument string.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CalnoRix.ZalriVio.Instructions
{
    public class BaseDiagnosticsInstructionEventHandler : ActionEventHandler
    {
        private static readonly ILog fLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public BaseDiagnosticsInstructionEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag actionPropertyBag1 = new ActionPropertyBag();
            try
            {
                ActionProperty property1 = new ActionProperty("diagnosticsArgs", ActionPropertyType.Int, propDesc: "The Args of the operation.");
                actionPropertyBag1.AddOrEdit(property1);
                ActionProperty property2 = new ActionProperty("diagnosticsType", ActionPropertyType.Int, propDesc: "The type of the operation.");
                actionPropertyBag1.AddOrEdit(property2);
                ActionProperty property3 = new ActionProperty("response", ActionPropertyType.Int, propDesc: "The response description.");
                actionPropertyBag1.AddOrEdit(property3);
                // Merges in the base handler's defaults. A base property is added only when its
                // lower-cased name is not already a key, so the three entries above are not
                // overwritten by same-named base ones.
                foreach (ActionProperty actionProperty in (IEnumerable<ActionProperty>) ((Dictionary<string, ActionProperty>) base.CreateDefaultActionPropertyBag()).Values)
                {
                    if (!((Dictionary<string, ActionProperty>) actionPropertyBag1).ContainsKey(actionProperty.Name.ToLower()))
                        actionPropertyBag1.AddOrEdit(actionProperty);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged as a warning, and the partly filled bag is still returned
                // instead of the exception propagating.
                BaseDiagnosticsInstructionEventHandler.fLog.WarnFormat("Unexpected error occurred during create propety bag for test./r/nError: {0}", (object) ex.Message);
            }
            return actionPropertyBag1;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override bool HasUIComponent => false;
    }
}
