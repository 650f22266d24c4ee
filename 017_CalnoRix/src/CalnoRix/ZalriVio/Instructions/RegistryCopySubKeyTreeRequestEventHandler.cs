/*
 * Builds the default property bag for a write request that copies a sub key tree. It first adds
 * targetKey and isOverwrite, then appends the RegistryWriteRequestEventHandler defaults. The
 * overwrite flag is carried as a STRING property, not a boolean.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryCopySubKeyTreeRequestEventHandler : RegistryWriteRequestEventHandler
    {
        public RegistryCopySubKeyTreeRequestEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oActionPropertyBag = new ActionPropertyBag();

            try
            {
                //add for specific request
                ActionProperty oActionProperty = new ActionProperty("targetKey", ActionPropertyType.STRING, false, "The sub key target to copy.");
                oActionPropertyBag.AddOrEdit(oActionProperty);

                //add for specific request
                oActionProperty = new ActionProperty("isOverwrite", ActionPropertyType.STRING, false, "If value is true ,it will allow to overwrite if key exists.");
                oActionPropertyBag.AddOrEdit(oActionProperty);

                // The base bag is merged last and skips any name already present by lowercased
                // lookup, so targetKey and isOverwrite here win over base entries.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oActionPropertyBag.ContainsKey(prop.Name.ToLower()))
                        oActionPropertyBag.AddOrEdit(prop);
                }
            }
            catch (Exception exc)
            {
                // If anything throws, the error is traced as a warning and whatever was added so
                // far is returned.
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: {exc.Message}");
            }

            return oActionPropertyBag;
        }

    }
}
