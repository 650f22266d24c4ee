/*
 * Builds the default property bag for a write request that renames a registry value. It adds
 * newName and oldName, then merges in the RegistryWriteRequestEventHandler defaults.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryRenameValueRequestEventHandler : RegistryWriteRequestEventHandler
    {
        public RegistryRenameValueRequestEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oActionPropertyBag = new ActionPropertyBag();

            try
            {
                //add for specific request
                ActionProperty oActionProperty = new ActionProperty("newName", ActionPropertyType.STRING, false, "The value new name.");
                oActionPropertyBag.AddOrEdit(oActionProperty);
                // A second variable holds oldName; both properties are already in the bag before
                // the base merge.
                ActionProperty oActionProperty2 = new ActionProperty("oldName", ActionPropertyType.STRING, false, "The old value name.");
                oActionPropertyBag.AddOrEdit(oActionProperty2);


                // Base entries are skipped when their lowercased name is already present, so
                // newName and oldName here override same-named base ones.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oActionPropertyBag.ContainsKey(prop.Name.ToLower()))
                        oActionPropertyBag.AddOrEdit(prop);
                }
            }
            catch (Exception exc)
            {
                // Any exception is traced as a warning and the partly filled bag is returned.
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: {exc.Message}");
            }

            return oActionPropertyBag;
        }

    }
}
