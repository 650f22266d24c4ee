using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Stats;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class XDSourceEventHandler : BackwardCompatibilitySupport, IExtensionSourceEventHandler
    {
        private void CopySiteProperties(ZalriVioRecordData template, ZalriVioRecordData data)
        {
            // IsConnected is set on every site event, whatever properties the event carries, so
            // any site data received marks the site as connected.
            template.AddOrUpdateProperty("IsConnected", true);

            CopyPropertyIfPresent("xdSiteName", template, data);
            CopyPropertyIfPresent("xdDeliveryGroups", template, data);
            CopyPropertyIfPresent("xdDeliveryGroupsAvailableSum", template, data);
            CopyPropertyIfPresent("xdHealthyBrokersCount", template, data);
            CopyPropertyIfPresent("xdBrokersCount", template, data);
            CopyPropertyIfPresent("CUDCErrors", template, data); // DB Collection Information
            CopyPropertyIfPresent("CUDCCollectionModifiedErrors", template, data);
            CopyPropertyIfPresent("CUDCThrottlingErrors", template, data);
            CopyPropertyIfPresent("CUDCConcecutiveErrorLimit", template, data);
            CopyPropertyIfPresent("CUDCConcecutiveErrors", template, data);
            CopyPropertyIfPresent("CUDCLongetModelQuery", template, data);
            CopyPropertyIfPresent("CUDCLastCollectionDuration", template, data);
            CopyPropertyIfPresent("CVADDataCollectionState", template, data);
            CopyPropertyIfPresent("CVADLastSuccessfulDataCollection", template, data);
            CopyPropertyIfPresent("CVADDataCollectionTotalTime", template, data);
            CopyPropertyIfPresent("CVADDataCollectionRetryCount", template, data);
            CopyPropertyIfPresent("CVADDataCollectionRetryCountLastHour", template, data);
            CopyPropertyIfPresent("CVADDataCollectionMachine", template, data);
            CopyPropertyIfPresent("CVADDataCollectionApplicationsTime", template, data);
            CopyPropertyIfPresent("CVADDataCollectionApplicationsRequests", template, data);
            CopyPropertyIfPresent("CVADDataCollectionApplicationInstancesTime", template, data);
            CopyPropertyIfPresent("CVADDataCollectionApplicationInstancesRequests", template, data);
            CopyPropertyIfPresent("CVADDataCollectionCatalogsTime", template, data);
            CopyPropertyIfPresent("CVADDataCollectionCatalogsRequests", template, data);
            CopyPropertyIfPresent("CVADDataCollectionCloudConnectorsTime", template, data);
            CopyPropertyIfPresent("CVADDataCollectionCloudConnectorsRequests", template, data);
            CopyPropertyIfPresent("CVADDataCollectionDeliveryGroupsTime", template, data);
            CopyPropertyIfPresent("CVADDataCollectionDeliveryGroupsRequests", template, data);
            CopyPropertyIfPresent("CVADDataCollectionMachinesTime", template, data);
            CopyPropertyIfPresent("CVADDataCollectionMachinesRequests", template, data);
            CopyPropertyIfPresent("CVADDataCollectionResourceLocationsTime", template, data);
            CopyPropertyIfPresent("CVADDataCollectionResourceLocationsRequests", template, data);
            CopyPropertyIfPresent("CVADDataCollectionSessionsTime", template, data);
            CopyPropertyIfPresent("CVADDataCollectionSessionsRequests", template, data);
            CopyPropertyIfPresent("CVADDataCollectionConnectionFailureLogsTime", template, data);
            CopyPropertyIfPresent("CVADDataCollectionConnectionFailureLogsRequests", template, data);
            CopyPropertyIfPresent("CVADDataCollectionConnectionsTime", template, data);
            CopyPropertyIfPresent("CVADDataCollectionConnectionsRequests", template, data);
            CopyPropertyIfPresent("CVADDataCollectionMachinesThrottlingErrors", template, data);
            CopyPropertyIfPresent("CVADDataCollectionSessionsThrottlingErrors", template, data);
            CopyPropertyIfPresent("CVADDataCollectionApplicationsThrottlingErrors", template, data);
            CopyPropertyIfPresent("CVADDataCollectionApplicationInstancesThrottlingErrors", template, data);
            CopyPropertyIfPresent("CVADErrorsPerEntityStats", template, data);
            CopyPropertyIfPresent("xdLicenseServerName", template, data);
            CopyPropertyIfPresent("CVADLastFullDataCollection", template, data); // CVAD STAT - Last Full Collection Timestamp
            CopyPropertyIfPresent("CVADLastIncrementalDataCollection", template, data); // CVAD STAT - Last Incremental Collection Timestamp
            CopyPropertyIfPresent("CVADLastErrorDataCollection", template, data); // CVAD STAT - Last Errors Collection Timestamp
            CopyPropertyIfPresent("CVADDataCollectionFullReloadTime", template, data); // CVAD STAT - Full Reload duration
            CopyPropertyIfPresent("CVADDataCollectionIncrementalReloadTime", template, data); // CVAD STAT - Incremental Reload duration
            CopyPropertyIfPresent("CVADDataCollectionApplicationsFullRequests", template, data); // CVAD STAT - Applications Full Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionApplicationsIncrementalRequests", template, data); // CVAD STAT - Applications Incremental Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionApplicationsFullTime", template, data); // CVAD STAT - Applications Full Reload duration
            CopyPropertyIfPresent("CVADDataCollectionApplicationsIncrementalTime", template, data); // CVAD STAT - Applications Incremental Reload duration
            CopyPropertyIfPresent("CVADDataCollectionApplicationInstancesFullRequests", template, data); // CVAD STAT - ApplicationInstances Full Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionApplicationInstancesIncrementalRequests", template, data); // CVAD STAT - ApplicationInstances Incremental Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionApplicationInstancesFullTime", template, data); // CVAD STAT - ApplicationInstances Full Reload duration
            CopyPropertyIfPresent("CVADDataCollectionApplicationInstancesIncrementalTime", template, data); // CVAD STAT - ApplicationInstances Incremental Reload duration
            CopyPropertyIfPresent("CVADDataCollectionCatalogsFullRequests", template, data); // CVAD STAT - Catalogs Full Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionCatalogsFullTime", template, data); // CVAD STAT - Catalogs Full Reload duration
            CopyPropertyIfPresent("CVADDataCollectionCloudConnectorsFullRequests", template, data); // CVAD STAT - CloudConnectors Full Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionCloudConnectorsFullTime", template, data); // CVAD STAT - CloudConnectors Full Reload duration
            CopyPropertyIfPresent("CVADDataCollectionDeliveryGroupsFullRequests", template, data); // CVAD STAT - DeliveryGroups Full Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionDeliveryGroupsFullTime", template, data); // CVAD STAT - DeliveryGroups Full Reload duration
            CopyPropertyIfPresent("CVADDataCollectionMachinesFullRequests", template, data); // CVAD STAT - Machines Full Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionMachinesIncrementalRequests", template, data); // CVAD STAT - Machines Incremental Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionMachinesFullTime", template, data); // CVAD STAT - Machines Full Reload duration
            CopyPropertyIfPresent("CVADDataCollectionMachinesIncrementalTime", template, data); // CVAD STAT - Machines Incremental Reload duration
            CopyPropertyIfPresent("CVADDataCollectionResourceLocationsFullRequests", template, data); // CVAD STAT - ResourceLocations Full Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionResourceLocationsFullTime", template, data); // CVAD STAT - ResourceLocations Full Reload duration
            CopyPropertyIfPresent("CVADDataCollectionSessionsFullRequests", template, data); // CVAD STAT - Sessions Full Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionSessionsIncrementalRequests", template, data); // CVAD STAT - Sessions Incremental Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionSessionsFullTime", template, data); // CVAD STAT - Sessions Full Reload duration
            CopyPropertyIfPresent("CVADDataCollectionSessionsIncrementalTime", template, data); // CVAD STAT - Sessions Incremental Reload duration
            CopyPropertyIfPresent("CVADDataCollectionConnectionFailureLogsFullRequests", template, data); // CVAD STAT - ConnectionFailureLogs Full Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionConnectionFailureLogsIncrementalRequests", template, data); // CVAD STAT - ConnectionFailureLogs Incremental Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionConnectionFailureLogsFullTime", template, data); // CVAD STAT - ConnectionFailureLogs Full Reload duration
            CopyPropertyIfPresent("CVADDataCollectionConnectionFailureLogsIncrementalTime", template, data); // CVAD STAT - ConnectionFailureLogs Incremental Reload duration
            CopyPropertyIfPresent("CVADDataCollectionConnectionsFullRequests", template, data); // CVAD STAT - Connections Full Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionConnectionsIncrementalRequests", template, data); // CVAD STAT - Connections Incremental Reload Requests
            CopyPropertyIfPresent("CVADDataCollectionConnectionsFullTime", template, data); // CVAD STAT - Connections Full Reload duration
            CopyPropertyIfPresent("CVADDataCollectionConnectionsIncrementalTime", template, data); // CVAD STAT - Connections Incremental Reload duration


            // Horizon data collection stats
            try
            {
                CopyPropertyIfPresent("CUHorizonErrors", template, data); // DB Collection Information - Collection Errors
                CopyPropertyIfPresent("CUHorizonLongestModelQuery", template, data);
                CopyPropertyIfPresent("CUHorizonLastCollectionDuration", template, data);
                CopyPropertyIfPresent("CUHorizonConnectionErrors", template, data); // DB Collection Information - Connection Errors
                CopyPropertyIfPresent("CUHorizonSessionDataCollection", template, data); // Indication of Session Query Start / End
                CopyPropertyIfPresent("CUHorizonConnectivityDataCollection", template, data); // Indication of Connectivity Query Start / End
                CopyPropertyIfPresent("CUHorizonInfrastructureDataCollection", template, data); // Indication of Infrastructure Query Start / End
                CopyPropertyIfPresent("CUHorizonMachineDataCollection", template, data); // Indication of Machine Query Start / End
                CopyPropertyIfPresent("CUHorizonPoolDataCollection", template, data); // Indication of Pool Query Start / End
                CopyPropertyIfPresent("CUHorizonTimeoutErrors", template, data); // DB Collection Errors - Timeouts
                CopyPropertyIfPresent("CUHorizonSessionNotAuthenticatedErrors", template, data); // DB Collection Errors - Username and Password Errors
                CopyPropertyIfPresent("CUHorizonMaxCollectionDuration", template, data); // DB Collection Information - Maximum collection duration.
                CopyPropertyIfPresent("CUHorizonRequestedEntityDoesntExist", template, data); // DB Collection Errors - RecordNotFound
                CopyPropertyIfPresent("CUHorizonLastSuccessfullCycleTimestamp", template, data); // DB Collection Information - Last successfull cycle time.
                CopyPropertyIfPresent("HzDCTotalTime", template, data); // DB Collection Information - Total Processing Time
                CopyPropertyIfPresent("HzDCConnectionServer", template, data); // DB Colleciton Information - Connection Server
                CopyPropertyIfPresent("HzDCMachine", template, data); // DB Collection Information - Machine
                CopyPropertyIfPresent("HzDCLastNonCached", template, data); // DB Collection Information - Last None-Cached Query timestamp
                CopyPropertyIfPresent("HzDCTimeSinceNonCached", template, data); // DB Collection Information - Milliseconds Since Last None-cached query
                CopyPropertyIfPresent("HzDCIsLastCycleFromCache", template, data); // DB Collection Information - Indication of whether the last cycle was from cache or not.
                CopyPropertyIfPresent("HzDCLastCycleErrors", template, data); // DB Collection Information - Errors that occured during last cycle
                CopyPropertyIfPresent("HzDCLastCSFailover", template, data); // DB Collection Information - Date and TIme of last CS Fail over
            }
            catch (Exception ex)
            {
                log.Error($"An error occured - Horizon UpdateProperty got an exception: {ex}");
            }

            // Per-entity API errors are only reported for ObviNex connections. For other
            // connections the CVADErrorsPerEntityStats value is still copied onto the site, just
            // not reported.
            if (IsObviNexConnection)
            {
                ReportCitrixEntityErrors(data);
            }
        }

        private void ReportCitrixEntityErrors(ZalriVioRecordData data)
        {
            try
            {
                // The per-entity statistics arrive as a JSON string. A missing property, a
                // non-string value or an empty string all skip reporting without error.
                string errorsPerEntityStatsJson = data.GetPropertyValueOrDefault("CVADErrorsPerEntityStats") as string;
                if (!string.IsNullOrEmpty(errorsPerEntityStatsJson))
                {
                    // A JSON "null" deserializes to a null array, and the foreach then throws. The
                    // catch below logs that case, so it never reaches the caller.
                    var jsonErrorsPerEntity = JsonConvert.DeserializeObject<CitrixEntityErrors[]>(errorsPerEntityStatsJson);
                    // Connection id and name are read with null-propagation, so entries are still
                    // reported when the channel or its connection is missing, just with null
                    // identifiers.
                    foreach (var red in jsonErrorsPerEntity)
                    {
                        var parameters = new Tuple<string, object>[]
                        {
                            new Tuple<string, object>("connectionId", Channel?.Connection?.ObjectGuid),
                            new Tuple<string, object>("connectionName", Channel?.Connection?.sName),
                            new Tuple<string, object>("entity", red.Entity),
                            new Tuple<string, object>("errors", red.Errors),
                        };
                        // One stats event is raised per entry, so an array of three entities
                        // produces three ObviNexApiErrors events. If no stats controller is
                        // available, reporting is skipped silently.
                        StatsController.GetController()?.ReportEvent("ObviNexApiErrors", "ObviNexDataCollector", null, parameters);
                    }
                }
            }
            catch (Exception exc)
            {
                // Reporting failures are logged and swallowed, so a malformed errors payload never
                // stops the site record from being updated.
                log.Error("Failed to report ObviNex API errors", exc);
            }
        }

        private static void CopyPropertyIfPresent(string propertyName, ZalriVioRecordData template, ZalriVioRecordData data)
        {
            // Only properties that the event actually carries are written, so a partial event
            // never clears stored values. A property present with a null value is still copied.
            if (data.HasProperty(propertyName))
            {
                template.AddOrUpdateProperty(propertyName, data.GetPropertyValueOrDefault(propertyName));
            }
        }

        /// <summary>
        /// Every event is written by the single update at the end. Each case only adjusts the row
        /// first: it may retarget it to the site record, add folder placement, or rename the table.
        /// Tables not listed pass through unchanged.
        /// </summary>
        private void ProcessXdRecord(ExtensionSourceChannelState channel, IDBTransaction transaction, ZalriVioRecordData data)
        {
            // The cast yields null when the channel's connection is not a paXDSiteConnection, and
            // the site-based branches below would then dereference null.
            paXDSiteConnection site = channel.ExtensionConnection as paXDSiteConnection;

            // A hzSite value is written straight to the connection's site record in its own
            // update, separate from the table handling below. This happens whatever table the
            // event belongs to.
            if (data.Properties.ContainsProperty("hzSite"))
            {
                var qdata = new ZalriVioRecordData(site.EntityName, site.ID);
                var newSiteName = (string)data.GetPropertyValueOrDefault("hzSite");
                qdata.AddOrUpdateProperty("hzSite", newSiteName);
                transaction.Update(qdata);
            }

            switch (data.TableName)
            {
                case "XD_Site":

                    var translated = new ZalriVioRecordData(site.EntityName, site.ID);
                    CopySiteProperties(translated, data);
                    // Replaces the incoming site row with a record keyed to the connection's own
                    // site entity, so the final Update writes the copied statistics onto the
                    // existing site record and not as a new XD_Site row. Only properties present
                    // in the event are copied, so statistics missing from it keep their stored
                    // values.
                    data = translated;
                    break;

                case "XD_VDA":

                    if (data.Properties.ContainsProperty("xdVirtualParent"))
                    {
                        var virtualParentId = Convert.ToString(data.Properties.GetPropertyValue("xdVirtualParent"));

                        paXDContainer parent = repositoryTree.FindRecordByGuid(virtualParentId) as paXDContainer;
                        // When the virtual parent id matches no container in the tree, the machine
                        // is placed directly under the site.
                        parent = parent ?? site;

                        data.AddOrUpdateProperty("xdVDAFolderPath", parent.Path);
                        data.AddOrUpdateProperty("DeliveryGroupId", parent.ID);

                        // The cached VDA record is re-parented in memory as well, so the tree
                        // matches the folder path and DeliveryGroupId written to the row. A VDA
                        // not yet in the records database is only updated through the row.
                        var vda = recordsDb.Query(new ResourceDescriptor("XD_VDA", data.RecordId, RecordsDBQueryType.Records)).FirstOrDefault() as paXDVDARecord;
                        if (vda != null)
                            vda.AssociateToParent(parent as paXDContainer);
                    }

                    if (IsObviNexConnection)
                    {
                        // On ObviNex connections every VDA event goes through the
                        // registration change handling, whether or not it moved.
                        HandleRegistrationChange(channel, data, transaction);
                    }

                    break;

                case "XD_Sessions":

                    if (data.Properties.ContainsProperty("xdMachineId"))
                    {
                        var vda = FindVdaRecordForSession(channel, data);

                        // A session whose machine cannot be found is filed under the site, not
                        // dropped, so it keeps a valid folder path.
                        paFolderRecord parent = vda == null ? site : vda.Parent;

                        data.AddOrUpdateProperty("xdFolderPath", parent.Path);
                        data.AddOrUpdateProperty("xdVirtualParent", parent.ID);
                    }
                    break;

                case "XD_DeliveryGroups":

                    // Delivery groups are stored as folder rows. The table name changes before the
                    // rename check, so even an event without a Name is written to Folders.
                    data.TableName = "Folders";

                    if (data.Properties.ContainsProperty("Name"))
                    {
                        string name = (string)data.GetPropertyValueOrDefault("Name");
                        var paxdFolder = repositoryTree.FindRecordByGuid(data.RecordId) as paXDResourceFolder;
                        // A delivery group not yet in the repository tree leaves the switch
                        // without a rename or xdFolderType, but the row is still written to
                        // Folders by the final update.
                        if (paxdFolder == null)
                            break;

                        // The old name is captured before it is overwritten, because the rename
                        // event needs both names for the tree to apply the change.
                        var oldName = paxdFolder.TreeItemConfiguration.sName;
                        paxdFolder.TreeItemConfiguration.sName = name;
                        var changes = new RepositoryTreeConfigurationChanges();
                        changes.AddRenameEvent(new RecordRenameEventArgs(paxdFolder.TreeItemConfiguration, oldName));
                        var changedRecords = repositoryTree.UpdateOrganizationTree(changes);

                        // The folder type is taken from the tree record, so the stored row keeps
                        // the type the tree already assigned.
                        data.AddOrUpdateProperty("xdFolderType", paxdFolder.FolderType);
                    }

                    break;

                case "XD_Applications":

                    // Applications are stored in the ProcessGroups table.
                    data.TableName = "ProcessGroups";
                    break;

                case "XD_Application_Instances":

                    // The end date is handled before the stability stamp, and that order is kept
                    // so the stamp runs after the end-date handling.
                    HandleAppInstanceEndDate(channel, data);
                    StampEndDateStability(channel, data);

                    break;
            }
            // Finally Update the database.
            transaction.Update(data);
        }
    }
}
