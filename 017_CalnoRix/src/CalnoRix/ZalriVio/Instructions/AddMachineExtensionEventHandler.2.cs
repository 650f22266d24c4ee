/*
 * Defines a no-UI action that gathers connection addresses from the selected machines. It declares
 * a ComputerNames property and merges the generic defaults into the bag. When invoked, it joins
 * the addresses of the selected IExtensionMachine records with semicolons and writes the result
 * into ComputerNames. It then passes the same string to the interaction handler when that handler
 * supports IAddMachineExtensionUIHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
	public class AddMachineExtensionEventHandler : ActionEventHandler
	{
		public override bool HasUIComponent
		{
			get { return false; }
		}

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag properties = new ActionPropertyBag();
			try
			{
				// The parameter to set:
				ActionProperty computerInfo = new ActionProperty("ComputerNames", ActionPropertyType.IsConfigurable, false, "The remote machine names to add.");
				properties.AddOrEdit(computerInfo);

				// Merge the default properties:
				foreach (ActionProperty property in base.CreateDefaultActionPropertyBag().Values)
				{
					// A base default is merged only when its lower-cased name is not yet present,
					// which keeps ComputerNames as declared above.
					if (!properties.ContainsKey(property.Name.ToLower()))
					{
						properties.AddOrEdit(property);
					}
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag./r/nError: " + ex.Message);
			}

			return properties;
		}

		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			// The operation is set to leave the progress bar and to show progress only on error.
			e.Operation.DismissFromActionProgressBar = true;
			e.Operation.ShowInProgressOnlyOnError = true;

			// Collect the connection addresses of the selected machines:
			StringBuilder selectedMachinesIP = new StringBuilder();

			// If SelectedRecords is not an ICollection<paRecord>, the cast yields null and nothing
			// below runs.
			ICollection<paRecord> selectedRecords = e.SelectedRecords as ICollection<paRecord>;

			if (selectedRecords != null && selectedRecords.Count > 0)
			{
				foreach (paRecord selected in selectedRecords)
				{
					// Records that are not extension machines are skipped, and so are machines
					// with a null or empty address.
					var m = selected as IExtensionMachine;
					if (m == null)
						continue;

					// Use the machine's connection address:
					string ip = m.GetConnectionAddress();
					if (string.IsNullOrEmpty(ip))
						continue;

					selectedMachinesIP.Append(ip).Append(";");
				}
				// Trim the last semicolon:
				var selectedMachinesIPS = selectedMachinesIP.ToString();

				selectedMachinesIPS = selectedMachinesIPS.TrimEnd(';');

				e.PropertyBag.TrySetValue("ComputerNames", selectedMachinesIPS);

				if (ActionInteractionHandler is IAddMachineExtensionUIHandler interactionHandler)
				{
					interactionHandler.ShowNewComputers(selectedMachinesIPS);
				}

			}
		}
	}
}
