/*
 * Builds the default property bag for a write request that imports a key from a file. It adds
 * fileName as a STRING property and fileByteArr, the content bytes, as an INTERNAL property. It
 * then merges in the RegistryWriteRequestEventHandler defaults.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryImportKeyRequestEventHandler : RegistryWriteRequestEventHandler
    {
        public RegistryImportKeyRequestEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oActionPropertyBag = new ActionPropertyBag();

            try
            {
                //add for specific request
                ActionProperty oActionProperty = new ActionProperty("fileName", ActionPropertyType.STRING, false, "The file name to import.");
                oActionPropertyBag.AddOrEdit(oActionProperty);

                //add for specific request
                oActionProperty = new ActionProperty("fileByteArr", ActionPropertyType.INTERNAL, false, "The file content byte array.");
                oActionPropertyBag.AddOrEdit(oActionProperty);

                // Base properties are merged last and skipped when their lowercased name already
                // exists, so both file properties keep the types set here.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oActionPropertyBag.ContainsKey(prop.Name.ToLower()))
                        oActionPropertyBag.AddOrEdit(prop);
                }
            }
            catch (Exception exc)
            {
                // If anything throws, a warning is traced and the bag built so far is returned.
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: {exc.Message}");
            }

            return oActionPropertyBag;
        }
    }
}
