/*
 * Builds a search filter for related incidents from the selected records, without showing any UI.
 * Each record's entity type selects the property whose value identifies it. Those values are
 * joined with " | " and stored in the hidden "searchFilter" property.
 */
using System;
using System.Text;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ViewRelatedIncidentsEventHandler : ActionEventHandler
    {
        public ViewRelatedIncidentsEventHandler()
            : base()
        { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag result = new ActionPropertyBag();
            try
            {
                // A hidden property holds the filter, and base properties with the same lowercased
                // name are not added over it.
                ActionProperty p = new ActionProperty("searchFilter", ActionPropertyType.Hidden, false, "The search filter string.");
                result.AddOrEdit(p);

                foreach (var property in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!result.ContainsKey(property.Name.ToLower()))
                    {
                        result.AddOrEdit(property);
                    }
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for View Related Incidents./r/nError: " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// An empty selection, or one where no record has the chosen property, leaves the filter as
        /// an empty string.
        /// </summary>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            var filter = string.Empty;
            var stringBuilder = new StringBuilder();

            foreach (paRecord record in e.SelectedRecords)
            {
                var propertyName = GetPropertyName(record.EntityType);

                // Records that lack the chosen property add nothing to the filter, and this
                // includes entity types that map to an empty name.
                if (record.Properties.TryGetValue(propertyName, out var property))
                {
                    stringBuilder.Append($"{property.GetStringValue()} | ");
                }

                // Trailing spaces and pipes are trimmed off, so records "A" and "B" build "A | B |
                // " and end up as "A | B". The trim also strips any trailing pipes or spaces that
                // belong to the last value itself.
                filter = stringBuilder.ToString().TrimEnd(' ', '|');
            }

            // TrySetValue writes the filter into the action's property bag under "searchFilter".
            e.PropertyBag.TrySetValue("searchFilter", filter);
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }

        /// <summary>
        /// Maps an entity type to the name of its identifying property, and any type not listed
        /// here gets an empty string.
        /// </summary>
        private static string GetPropertyName(eEntityType entityType)
        {
            switch (entityType)
            {
                case eEntityType.eDomain:
                case eEntityType.eSite:
                case eEntityType.eDeliveryGroup:
                case eEntityType.eFolder:
                case eEntityType.eCluster:
                case eEntityType.eHypervisor:
                case eEntityType.eApplication:
                case eEntityType.eResourcePool:
                case eEntityType.eMachineCatalog:
                case eEntityType.eStoreFront:
                case eEntityType.eLicenseServer:
                case eEntityType.eZone:
                    return "Name";
                case eEntityType.eHostServer:
                case eEntityType.eNetScaler:
                    return "sName";
                // Disks, users and sessions all use the account property.
                case eEntityType.eHostServerDisk:
                case eEntityType.eUser:
                case eEntityType.eSession:
                    return "sUserAccount";
                case eEntityType.eOU:
                    return "sName";
                case eEntityType.eDomainUser:
                    return "Account";
                case eEntityType.eFarm:
                    return "Name";
                case eEntityType.eEvent:
                    return "Message";
                case eEntityType.eVM:
                    return "vmName";
                case eEntityType.eHostServerVDisk:
                    return "vDiskFileName";
                // Hosts and datastores both use the disk name.
                case eEntityType.eHost:
                    return "DiskName";
                case eEntityType.eDatastore:
                    return "DiskName";
            }
            return string.Empty;
        }
    }
}
