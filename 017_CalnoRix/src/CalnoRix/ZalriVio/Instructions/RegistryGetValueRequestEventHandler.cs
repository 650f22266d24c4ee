/*
 * Builds the default property bag for a read request that fetches one value. It adds valueName,
 * then merges in the RegistryReadRequestEventHandler defaults, which bring IsRead and the shared
 * request properties.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryGetValueRequestEventHandler : RegistryReadRequestEventHandler
    {
        public RegistryGetValueRequestEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oActionPropertyBag = new ActionPropertyBag();

            try
            {
                //add for specific request
                ActionProperty oActionProperty = new ActionProperty("valueName", ActionPropertyType.STRING, false, "The value name.");
                oActionPropertyBag.AddOrEdit(oActionProperty);



                // Base entries are appended only under names not already present, so this
                // valueName overrides any same-named base one.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oActionPropertyBag.ContainsKey(prop.Name.ToLower()))
                        oActionPropertyBag.AddOrEdit(prop);
                }
            }
            catch (Exception exc)
            {
                // Any exception is traced as a warning and the bag is returned as built up to that
                // point.
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: {exc.Message}");
            }

            return oActionPropertyBag;
        }
    }
}
