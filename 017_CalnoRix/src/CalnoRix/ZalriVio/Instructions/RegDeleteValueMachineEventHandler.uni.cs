/*
 * Declares the default properties of a delete-value registry action: opCode, keyPath, hiveName,
 * path and valueName, the value to delete, followed by base defaults under names not yet present.
 * The signature, input mapping and OnActionCreated are left to ActionEventHandler.
 */
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Linq;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegDeleteValueMachineEventHandler : ActionEventHandler
    {
        public RegDeleteValueMachineEventHandler()
        {

        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            // These five go in before the base loop, so a base default named "Path" is looked up
            // as "path", found and skipped. An exception at any step is traced, and the bag is
            // returned with what was added before it.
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
                ActionProperty valueName = new ActionProperty("valueName", ActionPropertyType.String, false, "The value name to delete.");
                propertyBag.AddOrEdit(valueName);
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
                // The message is built with String.Format, placing exc.Message at {0}; only the
                // message is logged, not the stack trace.
                sxTrace.WriteEvent(TraceEventType.Error, String.Format("Unexpected error occurred during create propety bag for Delete Value./r/nError: {0}", exc.Message));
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
