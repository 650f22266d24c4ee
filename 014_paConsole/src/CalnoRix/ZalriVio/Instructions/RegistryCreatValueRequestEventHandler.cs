/*
 * Builds the create-value property bag with a value entry, then adds base write-handler properties
 * whose lowercased names are not yet present, so the handler's own value definition takes
 * precedence. Failures are logged as a warning and the partial bag is returned.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;
using CalnoRix.ZalriVio.Actions.Workers.Drivers;

namespace CalnoRix.ZalriVio.Instructions
{
	public class RegistryCreatValueRequestEventHandler : RegistryWriteRequestEventHandler
	{
		public RegistryCreatValueRequestEventHandler():
			base()
		{ }

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oPropertyBag = new ActionPropertyBag();
			try
			{
				ActionProperty oProp = new ActionProperty("value", ActionPropertyType.String, false, "The value details to create.");
				oPropertyBag.AddOrEdit(oProp);

				// Base properties are appended after the handler's own so that name clashes keep
				// the handler's version.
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
