/*
 * Builds the default property bag for a write request that creates a registry value. It adds a
 * value property for the value details, then merges in the RegistryWriteRequestEventHandler
 * defaults.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryCreatValueRequestEventHandler : RegistryWriteRequestEventHandler
    {
        public RegistryCreatValueRequestEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oActionPropertyBag = new ActionPropertyBag();

            try
            {
                //add for specific request
                ActionProperty oActionProperty = new ActionProperty("value", ActionPropertyType.STRING, false, "The value details to create.");
                oActionPropertyBag.AddOrEdit(oActionProperty);


                // Base defaults are appended only under names not yet present by lowercased
                // lookup, so the value property defined above is kept.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oActionPropertyBag.ContainsKey(prop.Name.ToLower()))
                        oActionPropertyBag.AddOrEdit(prop);
                }
            }
            catch (Exception exc)
            {
                // An exception is traced as a warning and the partly filled bag is returned.
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: {exc.Message}");
            }

            return oActionPropertyBag;
        }

    }
}
