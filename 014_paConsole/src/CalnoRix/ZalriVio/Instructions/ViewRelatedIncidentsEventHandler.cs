/*
 * Builds a search filter for related incidents from the selected records and stores it in the
 * "searchFilter" action property. For each record it picks the entity type's display property and
 * joins the values with " | ". CreateDefaultActionPropertyBag declares "searchFilter" before
 * merging the base defaults. The handler has no UI component and does nothing when the action
 * finishes.
 */
using System.Text;
using CalnoRix.Collections;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Instructions
{
    using System;
    using System.Diagnostics;
    using CalnoRix.ZalriVio.Client.Adapters;

    /// <summary>
    /// Loader handler for view related incidents
    /// </summary>
    public class ViewRelatedIncidentsEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Create new instance of ViewRelatedIncidentsEventHandler
        /// </summary>
        public ViewRelatedIncidentsEventHandler()
            : base()
        {
        }
        /// <summary>
        /// Create default property bag
        /// </summary>
        /// <returns>Return new created property bag</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The own property goes in first, so a base default with the same lower-cased name is
            // skipped. On an exception a warning is traced and the bag built so far is returned.
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty oPropertyName = new ActionProperty("searchFilter", ActionPropertyType.StringArray, false, "The search filter string.");
                oPropertyBag.AddOrEdit(oPropertyName);

                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (oPropertyBag.ContainsKey(oProp.Name.ToLower()) == false)
                    {
                        oPropertyBag.AddOrEdit(oProp);
                    }
                }
            }
            catch (Exception ex)
            {
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for View Related Incidents./r/nError: " + ex.Message);
            }

            return oPropertyBag;
        }
        /// <summary>
        /// Handle Action Invoked On Selected Records
        /// </summary>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Stays empty when nothing is selected, and that empty string is still written to the
            // property.
            string filterString = string.Empty;
            StringBuilder filterStringBuilder = new StringBuilder();

            foreach (paRecord record in e.SelectedRecords)
            {
                RecordProperty recordProperty;
                // The property key depends on the type. "Name" is used for folders, the grouped
                // types and virtual machines, "sName" for machines and services, "sUserAccount"
                // for sessions, "Account" for accounts, "Message" for incidents and "vmName" for
                // snapshots. Other entity types, and records lacking the key, add nothing.
                switch (record.EntityType)
                {
                    case eEntityType.Folder:
                        if (record.Properties.TryGetValue("Name", out recordProperty))
                        {
                            filterStringBuilder.Append(recordProperty.GetStringValue() + " | ");
                        }
                        break;

                    case eEntityType.ProcessGroup:
                    case eEntityType.AppGroup:
                    case eEntityType.User:
                    case eEntityType.DcEndpoint:
                    case eEntityType.Hosts:
                    case eEntityType.Cluster:
                    case eEntityType.Datastore:
                        if (record.Properties.TryGetValue("Name", out recordProperty))
                        {
                            filterStringBuilder.Append(recordProperty.GetStringValue() + " | ");
                        }
                        break;

                    case eEntityType.Machine:
                        if (record.Properties.TryGetValue("sName", out recordProperty))
                        {
                            filterStringBuilder.Append(recordProperty.GetStringValue() + " | ");
                        }
                        break;

                    case eEntityType.Session:
                        if (record.Properties.TryGetValue("sUserAccount", out recordProperty))
                        {
                            filterStringBuilder.Append(recordProperty.GetStringValue() + " | ");
                        }
                        break;
                    case eEntityType.Service:
                        if (record.Properties.TryGetValue("sName", out recordProperty))
                        {
                            filterStringBuilder.Append(recordProperty.GetStringValue() + " | ");
                        }
                        break;
                    case eEntityType.Account:
                        if (record.Properties.TryGetValue("Account", out recordProperty))
                        {
                            filterStringBuilder.Append(recordProperty.GetStringValue() + " | ");
                        }
                        break;
                    case eEntityType.VirtualMachine:
                        if (record.Properties.TryGetValue("Name", out recordProperty))
                        {
                            filterStringBuilder.Append(recordProperty.GetStringValue() + " | ");
                        }
                        break;
                    case eEntityType.Incident:
                        if (record.Properties.TryGetValue("Message", out recordProperty))
                        {
                            filterStringBuilder.Append(recordProperty.GetStringValue() + " | ");
                        }
                        break;
                    case eEntityType.Snapshot:
                        if (record.Properties.TryGetValue("vmName", out recordProperty))
                        {
                            filterStringBuilder.Append(recordProperty.GetStringValue() + " | ");
                        }
                        break;

                }
                // Recomputed on every pass, so only the last pass counts. TrimEnd strips all
                // trailing spaces and pipe characters: "srv1 | srv2 | " becomes "srv1 | srv2". A
                // value that itself ends in a space or "|" loses those characters too when it is
                // last.
                filterString = filterStringBuilder.ToString().TrimEnd(new[] { ' ', '|' });
            }
            // Written whether or not any record contributed a value.
            e.PropertyBag.TrySetValue("searchFilter", filterString);
        }

        public override void OnActionDone(paAction oAction)
        {
        }

        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }


    }
}
