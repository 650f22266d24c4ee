/*
 * Declares the default properties of a create-value registry action, the same six as
 * RegCreateValueMachineEventHandler: opCode, keyPath, hiveName, path, hexRadioBtn and valueName,
 * then base defaults with free names. Unlike that handler it does not override OnActionCreated.
 * Neither declares a signature or input mapping, so all three come from ActionEventHandler.
 */
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Linq;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegCreateValueUserEventHandler : ActionEventHandler
    {
        public RegCreateValueUserEventHandler()
        {

        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            // Adding these first lets them win over same-named base defaults. An exception is
            // traced with its message, and the bag is returned as built so far rather than
            // rethrown.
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
                ActionProperty regType = new ActionProperty("hexRadioBtn", ActionPropertyType.String, false, "If value is true, the data will be in hexadecimal.");
                propertyBag.AddOrEdit(regType);
                ActionProperty valueName = new ActionProperty("valueName", ActionPropertyType.String, false, "The value name in registry.");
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
                // This trace text matches the machine handler's, so the log alone does not show
                // which of the two failed.
                sxTrace.WriteEvent(TraceEventType.Error, String.Format("Unexpected error occurred during create propety bag for Create Value./r/nError: {0}", exc.Message));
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
