/*
 * Builds the copy-subkey-tree property bag with targetKey and isOverwrite first, then merges in
 * base write-handler properties whose lowercased names are not already present, so this handler's
 * definitions win over same-named base ones. Any failure is logged as a warning and the partly
 * built bag is returned.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;
using CalnoRix.ZalriVio.Actions.Workers.DriversAdvanced;

namespace CalnoRix.ZalriVio.Instructions
{
	public class RegistryCopySubKeyTreeRequestEventHandler : RegistryWriteRequestEventHandler
	{
		public RegistryCopySubKeyTreeRequestEventHandler():
			base()
		{ }

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oPropertyBag = new ActionPropertyBag();
			try
			{
				ActionProperty oProp = new ActionProperty("targetKey", ActionPropertyType.String, false, "The sub key target to copy.");
				oPropertyBag.AddOrEdit(oProp);

                ActionProperty oTargetKeyProp = new ActionProperty("isOverwrite", ActionPropertyType.String, false, "If value is true ,it will allow to overwrite if key exists.");
                oPropertyBag.AddOrEdit(oTargetKeyProp);

				// A new base bag is built on each call and only its values are copied across.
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
