/*
 * Builds the default property bag for a write request that creates a sub key. It adds newKeyName,
 * then merges in the RegistryWriteRequestEventHandler defaults.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryCreateSubKeyRequestEventHandler : RegistryWriteRequestEventHandler
    {
        public RegistryCreateSubKeyRequestEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oActionPropertyBag = new ActionPropertyBag();

            try
            {
                //add for specific request
                ActionProperty oActionProperty = new ActionProperty("newKeyName", ActionPropertyType.STRING, false, "Thew new sub key to create.");
                oActionPropertyBag.AddOrEdit(oActionProperty);


                // Base properties are added after newKeyName and only under names not already in
                // the bag, so the one defined here is kept over a same-named base entry.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oActionPropertyBag.ContainsKey(prop.Name.ToLower()))
                        oActionPropertyBag.AddOrEdit(prop);
                }
            }
            catch (Exception exc)
            {
                // Any exception is traced as a warning and whatever was built is returned.
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: {exc.Message}");
            }

            return oActionPropertyBag;
        }

    }
}
