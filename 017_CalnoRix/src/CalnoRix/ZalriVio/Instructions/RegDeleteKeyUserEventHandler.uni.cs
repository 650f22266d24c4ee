/*
 * Declares the same four default properties as RegDeleteKeyMachineEventHandler, opCode, keyPath,
 * hiveName and path, for a delete-key registry action, then adds base defaults whose names are
 * still free. Besides the bag and HasUIComponent nothing is overridden, so the signature, input
 * mapping and OnActionCreated come from ActionEventHandler.
 */
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Linq;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegDeleteKeyUserEventHandler : ActionEventHandler
    {
        public RegDeleteKeyUserEventHandler()
        {

        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            // The base loop runs after the action's own additions, so same-named base defaults are
            // skipped. A failure is traced at Error level and does not propagate, leaving the
            // caller a bag that may lack the base defaults.
            try
            {
                ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                propertyBag.AddOrEdit(opCode);
                ActionProperty keyPath = new ActionProperty("keyPath", ActionPropertyType.String, false, "The key path in registry.");
                propertyBag.AddOrEdit(keyPath);
                ActionProperty hiveName = new ActionProperty("hiveName", ActionPropertyType.String, false, "The hive name in registry.");
                propertyBag.AddOrEdit(hiveName);
                ActionProperty path = new ActionProperty("path", ActionPropertyType.String, false, "The full key path in registry.");
                propertyBag.AddOrEdit(path);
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
                sxTrace.WriteEvent(TraceEventType.Error, String.Format("Unexpected error occurred during create propety bag for Delete Key./r/nError: {0}", exc.Message));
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
