/*
 * Builds the default property bag for a machine-level rename-key action. It holds five string
 * properties: opCode, keyPath, hiveName, path and newName. Base-class defaults are merged in after
 * them. The handler also reports that the action has a UI component.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;

    public class RegRenameKeyMachineEventHandler : ActionEventHandler
    {
        public RegRenameKeyMachineEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            try
            {
                var opCodeProp = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                propertyBag.AddOrEdit(opCodeProp);

                var keyPathProp = new ActionProperty("keyPath", ActionPropertyType.String, false, "The key path in registry.");
                propertyBag.AddOrEdit(keyPathProp);

                var hiveNameProp = new ActionProperty("hiveName", ActionPropertyType.String, false, "The hive name in registry.");
                propertyBag.AddOrEdit(hiveNameProp);
                
                var pathProp = new ActionProperty("path", ActionPropertyType.String, false, "The full key path in registry.");
                propertyBag.AddOrEdit(pathProp);

                var newNameProp = new ActionProperty("newName", ActionPropertyType.String, false, "The new name.");
                propertyBag.AddOrEdit(newNameProp);

                // Base defaults are merged last and only for names the lowercase lookup does not
                // already find, so an entry defined above is kept rather than replaced by a base
                // entry with the same name.
                foreach (var item in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!propertyBag.ContainsKey(item.Name.ToLower()))
                    {
                        propertyBag.AddOrEdit(item);
                    }
                }
            }
            catch (Exception eX)
            {
                // Any exception is logged as a warning and swallowed, so callers always get a bag
                // back, possibly only partly filled.
                General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Rename Key." + Environment.NewLine + "Error: " + eX.Message);
            }

            return propertyBag;
        }

        /// <summary>
        /// Always true for this action.
        /// </summary>
        public override bool HasUIComponent
        {
            get
            {
                return true;
            }
        }
    }
}
