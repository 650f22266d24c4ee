/*
 * Base handler for registry read requests. It adds an INTERNAL IsRead property marked true, then
 * merges in the RegistryRequestsEventHandler defaults. Read handlers in this folder derive from it
 * to pick up the shared request properties.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryReadRequestEventHandler : RegistryRequestsEventHandler
    {
        public RegistryReadRequestEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oActionPropertyBag = new ActionPropertyBag();

            try
            {
                // IsRead is set to true here; the read/write distinction is carried by this
                // property.
                ActionProperty oActionProperty = new ActionProperty("IsRead", ActionPropertyType.INTERNAL, false, "Request read or write operation.");
                oActionPropertyBag.AddOrEdit(oActionProperty);
                oActionProperty.SetValue(true);

                // The check uses the lowercased name, so a base property matching IsRead in that
                // form is skipped.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oActionPropertyBag.ContainsKey(prop.Name.ToLower()))
                        oActionPropertyBag.AddOrEdit(prop);
                }
            }
            catch (Exception exc)
            {
                // Any exception is traced as a warning and the bag built so far is returned.
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during create propety bag for registry read request./r/nError: {exc.Message}");
            }

            return oActionPropertyBag;
        }
    }
}
