/*
 * Builds the default property bag for a write request that moves a registry value. It adds
 * valueName, targetParentKeyName and isOverwrite, the flag kept as a STRING. It then merges in the
 * RegistryWriteRequestEventHandler defaults, giving the same properties as the copy-value handler.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryMoveValueRequestEventHandler : RegistryWriteRequestEventHandler
    {
        public RegistryMoveValueRequestEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oActionPropertyBag = new ActionPropertyBag();

            try
            {
                //add for specific request
                ActionProperty oActionProperty = new ActionProperty("valueName", ActionPropertyType.STRING, false, "The value name.");
                oActionPropertyBag.AddOrEdit(oActionProperty);

                //add for specific request
                oActionProperty = new ActionProperty("targetParentKeyName", ActionPropertyType.STRING, false, "The target parent key name.");
                oActionPropertyBag.AddOrEdit(oActionProperty);

                //add for specific request
                oActionProperty = new ActionProperty("isOverwrite", ActionPropertyType.STRING, false, "If value is true ,it will allow to overwrite if key exists.");
                oActionPropertyBag.AddOrEdit(oActionProperty);

                // The base bag is merged after the three specific properties and skips any name
                // already present by lowercased lookup, so these definitions win.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oActionPropertyBag.ContainsKey(prop.Name.ToLower()))
                        oActionPropertyBag.AddOrEdit(prop);
                }
            }
            catch (Exception exc)
            {
                // On an exception a warning is traced and the bag is returned as far as it got.
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: {exc.Message}");
            }

            return oActionPropertyBag;
        }

    }
}
