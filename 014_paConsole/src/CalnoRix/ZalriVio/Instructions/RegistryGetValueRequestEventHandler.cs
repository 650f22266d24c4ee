/*
 * Builds the get-value property bag with valueName, then adds base read-handler properties whose
 * lowercased names are not yet present, so the handler's entry wins a clash. Exceptions are logged
 * as a warning and the partial bag is returned.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
	public class RegistryGetValueRequestEventHandler : RegistryReadRequestEventHandler
	{
		public RegistryGetValueRequestEventHandler():
			base()
		{ }

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oPropertyBag = new ActionPropertyBag();
			try
			{
				ActionProperty oProp = new ActionProperty("valueName", ActionPropertyType.String, false, "The value name.");
				oPropertyBag.AddOrEdit(oProp);

				// Base properties are merged after the handler's own entry.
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
