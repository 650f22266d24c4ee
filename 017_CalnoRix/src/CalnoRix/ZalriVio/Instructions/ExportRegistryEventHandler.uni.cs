/*
 * Declares the default properties of an export-registry action: regPath names the registry path to
 * export and filePath the destination file, followed by base defaults under any other name. No
 * signature or input mapping is overridden, so both are inherited. The empty OnActionCreated
 * override keeps the base version from running.
 */
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Linq;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ExportRegistryEventHandler : ActionEventHandler
    {
        public ExportRegistryEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            // If anything throws, only the error message is traced and the bag is still returned.
            // For example, a failing base call leaves just regPath and filePath in it.
            try
            {
                ActionProperty regPath = new ActionProperty("regPath", ActionPropertyType.String, false, "The registry path to export.");
                propertyBag.AddOrEdit(regPath);
                ActionProperty filePath = new ActionProperty("filePath", ActionPropertyType.String, false, "The destination path of the export file.");
                propertyBag.AddOrEdit(filePath);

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
                sxTrace.WriteEvent(TraceEventType.Error, String.Format("Unexpected error occurred during create propety bag for Export registry./r/nError: {0}", exc.Message));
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
