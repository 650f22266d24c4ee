/*
 * Builds the create-subkey property bag with newKeyName, then adds base write-handler properties
 * whose lowercased names are not yet present, so the handler's own entry wins on a clash. Any
 * exception is logged as a warning and the partial bag is returned.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;
using CalnoRix.ZalriVio.Actions.Workers.Drivers;

namespace CalnoRix.ZalriVio.Instructions
{
	public class RegistryCreateSubKeyRequestEventHandler : RegistryWriteRequestEventHandler
	{
		public RegistryCreateSubKeyRequestEventHandler():
			base()
		{ }

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oPropertyBag = new ActionPropertyBag();
			try
			{
				ActionProperty oProp = new ActionProperty("newKeyName", ActionPropertyType.String, false, "Thew new sub key to create.");
				oPropertyBag.AddOrEdit(oProp);

				// Each call builds a fresh base bag and copies only the properties it lacks.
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
