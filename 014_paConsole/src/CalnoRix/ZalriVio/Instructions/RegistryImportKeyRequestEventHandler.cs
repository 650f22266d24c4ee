/*
 * Builds the registry import property bag with fileName and fileByteArr, then adds base
 * write-handler properties whose lowercased names are not yet present, so the handler's two
 * entries take precedence on a clash. Any exception is logged as a warning and the bag built so
 * far is returned.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
	public class RegistryImportKeyRequestEventHandler : RegistryWriteRequestEventHandler
	{
		public RegistryImportKeyRequestEventHandler():
			base()
		{ }

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oPropertyBag = new ActionPropertyBag();
			try
			{
				ActionProperty oFileNameProp = new ActionProperty("fileName", ActionPropertyType.String, false, "The file name to import.");
				oPropertyBag.AddOrEdit(oFileNameProp);

				ActionProperty oContentProp = new ActionProperty("fileByteArr", ActionPropertyType.Int, false, "The file content byte array.");
				oPropertyBag.AddOrEdit(oContentProp);

                // A new base bag is created here and only its missing properties are copied,
                // leaving fileName and fileByteArr as defined above.
                foreach (ActionProperty oProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oPropertyBag.ContainsKey(oProperty.Name.ToLower()))
                    {
                        oPropertyBag.AddOrEdit(oProperty);
                    }
                }
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: " + ex.Message);
			}

			return oPropertyBag;
		}
	}
}
