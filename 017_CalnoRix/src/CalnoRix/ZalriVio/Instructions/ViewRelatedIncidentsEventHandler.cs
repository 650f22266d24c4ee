/*
 * Client-side handler that builds a search filter for viewing incidents related to the selected
 * records. For each record it picks a property name by entity type and appends that property's
 * string value when the record has it. The values are joined with " | ". The result is stored in
 * the searchFilter property of the invocation's bag. The default bag declares that property and
 * merges in base properties whose lowercased names are absent.
 */
using System;
using CalnoRix.General;
using System.Diagnostics;
using System.Text;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ViewRelatedIncidentsEventHandler : ActionEventHandler
    {
        public ViewRelatedIncidentsEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag actionPropertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty oActionProperty = new ActionProperty("searchFilter", ActionPropertyType.Int32, false, "The search filter string.");

                actionPropertyBag.AddOrEdit(oActionProperty);

                // add the base action propety for relation between console and service
                foreach (ActionProperty actionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
					if (!actionPropertyBag.ContainsKey(actionProperty.Name.ToLower()))
						actionPropertyBag.AddOrEdit(actionProperty);
				}
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for View Related Incidents./r/nError: " + e.Message);
            }
            return actionPropertyBag;
        }

	    public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Stays empty when nothing is selected, so searchFilter is then set to an empty
            // string.
            string str = string.Empty;

            StringBuilder stringBuilder = new StringBuilder();

            foreach (paRecord record in e.SelectedRecords)
            {
                RecordProperty recordProperty;

	            string propertyName = GetSearchPropertyName(record.EntityType);

                // Records without the chosen property contribute nothing to the filter.
                if (record.Properties.TryGetValue(propertyName, out recordProperty))
						stringBuilder.Append(recordProperty.GetStringValue() + " | ");

				// Trailing spaces and pipes are trimmed after each record, so the final filter has
				// no trailing separator, and a value that itself ends in a space or pipe loses
				// those characters too. For example, values A and B give "A | B".
				str = stringBuilder.ToString().TrimEnd(' ', '|');
			}

            e.PropertyBag.TrySetValue("searchFilter", (object)str);
        }

		/// <summary>
		/// Maps an entity type to the record property that names it, such as Name, sName,
		/// sUserAccount or vmName; unlisted types get an empty string.
		/// </summary>
		private static string GetSearchPropertyName(eEntityType entityType)
		{
			switch (entityType)
			{
				case eEntityType.Datacenter:
					return "Name";
				case eEntityType.Repository:
				case eEntityType.Node:
				case eEntityType.Folder:
				case eEntityType.Host:
				case eEntityType.Cluster:
				case eEntityType.Domain:
				case eEntityType.OrganizationalUnit:
				case eEntityType.Site:
				case eEntityType.NetworkAddress:
				case eEntityType.OSUpdate:
				case eEntityType.Ticket:
					return "Name";
				// Machines, ESX hosts and process groups all use sName.
				case eEntityType.Machine:
				case eEntityType.ESX:
					return "sName";
				case eEntityType.UserSession:
				case eEntityType.Process:
				case eEntityType.DesktopAccessSession:
					return "sUserAccount";
				case eEntityType.ProcessGroup:
					return "sName";
				case eEntityType.Account:
					return "Account";
				case eEntityType.Datastore:
					return "Name";
				case eEntityType.Event:
					return "Message";
				case eEntityType.VirtualMachine:
					return "vmName";
				case eEntityType.VirtualDisk:
					return "vDiskFileName";
				case eEntityType.Disk:
					return "DiskName";
				case eEntityType.EsxDataStore:
					return "DiskName";
			}
			return string.Empty;
		}

		/// <summary>
		/// Return the value that indicates if the event handler support UI modification
		/// </summary>
		public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
