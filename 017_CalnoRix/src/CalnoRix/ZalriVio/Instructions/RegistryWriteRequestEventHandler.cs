/*
 * Supplies the defaults for write requests: an "IsRead" property set to false, followed by every
 * default of the base request handler that is not already present. Any error while building the
 * bag is logged as a warning, and the partial bag is returned.
 */
#pragma warning disable CS0618 // Type or member is obsolete

namespace CalnoRix.ZalriVio.Instructions
{
    using System;

    public class RegistryWriteRequestEventHandler : RegistryRequestsEventHandler
    {
        public RegistryWriteRequestEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            try
            {
                var readOnlydataProp = new ActionProperty("IsRead", ActionPropertyType.Inherit, false, "Request read or write operation.");
                propertyBag.AddOrEdit(readOnlydataProp);
                // The value is set after the property is added to the bag, so it is set on the
                // same object just added.
                readOnlydataProp.SetValue(false);


                foreach (var item in base.CreateDefaultActionPropertyBag().Values)
                {
                    // Lowercase lookup keeps the IsRead entry above from being replaced by a base
                    // default with the same name.
                    if (!propertyBag.ContainsKey(item.Name.ToLower()))
                    {
                        propertyBag.AddOrEdit(item);
                    }
                }
            }
            catch (Exception eX)
            {
                General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for registry write request.\r\nError: " + eX.Message);
            }

            return propertyBag;
        }
    }
}
