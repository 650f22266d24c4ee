/*
 * Builds the default property bag for a write request that deletes a registry value. It adds
 * valueName, then merges in the RegistryWriteRequestEventHandler defaults.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryDeleteValueRequestEventHandler : RegistryWriteRequestEventHandler
    {
        public RegistryDeleteValueRequestEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oActionPropertyBag = new ActionPropertyBag();

            try
            {
                //add for specific request
                ActionProperty oActionProperty = new ActionProperty("valueName", ActionPropertyType.STRING, false, "The value name.");
                oActionPropertyBag.AddOrEdit(oActionProperty);


                // The base bag comes last and its entries are skipped when their lowercased name
                // already exists, so the valueName defined here is kept.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oActionPropertyBag.ContainsKey(prop.Name.ToLower()))
                        oActionPropertyBag.AddOrEdit(prop);
                }
            }
            catch (Exception exc)
            {
                // On an exception a warning is traced and the bag built so far is returned.
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: {exc.Message}");
            }

            return oActionPropertyBag;
        }
    }
}
