/*
 * Builds the delete-value property bag with valueName, then adds base write-handler properties
 * whose lowercased names are not yet present, so the handler's own valueName wins over a base one.
 * Any exception is logged as a warning and the partial bag is returned.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;
using CalnoRix.ZalriVio.Actions.Workers.DriversAdvanced;

namespace CalnoRix.ZalriVio.Instructions
{
	public class RegistryDeleteValueRequestEventHandler : RegistryWriteRequestEventHandler
	{
		public RegistryDeleteValueRequestEventHandler():
			base()
		{ }

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oPropertyBag = new ActionPropertyBag();
			try
			{
				ActionProperty oProp = new ActionProperty("valueName", ActionPropertyType.String, false, "The value name.");
				oPropertyBag.AddOrEdit(oProp);

				// Properties from a freshly built base bag are copied in only when missing.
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
