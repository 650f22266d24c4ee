/*
 * Builds the copy-value property bag with valueName, targetParentKeyName and isOverwrite, then
 * merges in base write-handler properties whose lowercased names are not yet present. Because the
 * handler's own entries go in first, they take precedence over base properties of the same name.
 * An exception is logged as a warning and the partly filled bag is still returned.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;
using CalnoRix.ZalriVio.Actions.Workers.DriversAdvanced;

namespace CalnoRix.ZalriVio.Instructions
{
	public class RegistryCopyValueRequestEventHandler : RegistryWriteRequestEventHandler
	{
		public RegistryCopyValueRequestEventHandler():
			base()
		{ }

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oPropertyBag = new ActionPropertyBag();
			try
			{
				ActionProperty oProp = new ActionProperty("valueName", ActionPropertyType.String, false, "The value name.");
				oPropertyBag.AddOrEdit(oProp);

                ActionProperty oTargetKeyProp = new ActionProperty("targetParentKeyName", ActionPropertyType.String, false, "The target parent key name.");
                oPropertyBag.AddOrEdit(oTargetKeyProp);

                ActionProperty oIsOverwriteKeyProp = new ActionProperty("isOverwrite", ActionPropertyType.String, false, "If value is true ,it will allow to overwrite if key exists.");
                oPropertyBag.AddOrEdit(oIsOverwriteKeyProp);

				foreach (ActionProperty oProperty in base.CreateDefaultActionPropertyBag().Values)
				{
					// The lookup uses the lowercased property name, so a base property is skipped
					// when an entry under that lowercased key is already present.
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
