/*
 * Declares the default properties of a create-key registry action, the same five as
 * RegCreateKeyMachineEventHandler: opCode, keyPath, hiveName, path and newName, then base defaults
 * whose names are still free. The signature and input mapping are inherited. OnActionCreated is
 * overridden with an empty body, so the base version does not run on creation.
 */
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Linq;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegCreateKeyUserEventHandler : ActionEventHandler
    {
        public RegCreateKeyUserEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            // The action's properties are added before the base loop, so the loop keeps them over
            // same-named base defaults. On an exception the message goes to the trace at Error
            // level and the partly built bag is still returned, for example with all five own
            // properties if only the base call fails.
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
                ActionProperty newName = new ActionProperty("newName", ActionPropertyType.String, false, "The new name.");
                propertyBag.AddOrEdit(newName);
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
                sxTrace.WriteEvent(TraceEventType.Error, String.Format("Unexpected error occurred during create propety bag for Create Key./r/nError: {0}", exc.Message));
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
