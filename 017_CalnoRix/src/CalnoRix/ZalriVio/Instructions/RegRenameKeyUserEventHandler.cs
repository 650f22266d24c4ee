/*
 * Builds the default property bag for the user-level rename-key action. It declares opCode,
 * keyPath, hiveName, path and newName as string properties, adds base-class defaults that are
 * missing, and reports a UI component.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;

    public class RegRenameKeyUserEventHandler : ActionEventHandler
    {
        public RegRenameKeyUserEventHandler()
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

                // Base entries are added only when their lowercase name is not already in the bag,
                // so the five properties declared above take precedence.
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
                // Failures are logged as a warning and not rethrown, and whatever was added before
                // the error is still returned.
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
