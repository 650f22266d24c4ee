/*
 * Builds the default property bag for a write request that renames a key. It adds newName, then
 * merges in the RegistryWriteRequestEventHandler defaults.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryRenameKeyRequestEventHandler : RegistryWriteRequestEventHandler
    {
        public RegistryRenameKeyRequestEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oActionPropertyBag = new ActionPropertyBag();

            try
            {
                //add for specific request
                ActionProperty oActionProperty = new ActionProperty("newName", ActionPropertyType.STRING, false, "The key new name.");
                oActionPropertyBag.AddOrEdit(oActionProperty);


                // Base properties are added only under names not already present by lowercased
                // lookup, so the newName defined here is kept.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oActionPropertyBag.ContainsKey(prop.Name.ToLower()))
                        oActionPropertyBag.AddOrEdit(prop);
                }
            }
            catch (Exception exc)
            {
                // On an exception a warning is traced and whatever was added is returned.
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: {exc.Message}");
            }

            return oActionPropertyBag;
        }

    }
}
