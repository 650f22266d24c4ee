/*
 * Builds the drill-down entity lists for a selected topology record: Horizon and XenDesktop
 * published applications, XD folders and containers, and site connections. Each method casts the
 * source record to the record type it expects and returns an empty list when the cast fails.
 * Otherwise it appends entries through AddEntity: a "single" entry carries a field subset chosen
 * by a DrillDownSchemas schema name, and an "aggregated" entry carries one count field exposed
 * under ValueKey. Related parents are found by walking Parent links or a connection's Children,
 * and the Horizon farm lookup also queries the "Folders" table in recordsDb by object GUID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.EntityWrappers;
using CalnoRix.ZalriVio.Client.paApplication;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Base;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.OS;
using CalnoRix.ZalriVio.Client.Records.SystemApp;
using CalnoRix.ZalriVio.Client.Records.SystemHardware;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology
{
    public partial class TopologyDrillDownProviders
    {
        #region Published Application
        /// <summary>
        /// Returns the app itself as an appPools entry and its session count. When the app has a
        /// Connection, it also returns that site and the farm whose folder ID matches the app's
        /// hzFarmId property.
        /// </summary>
        private IEnumerable<EntityRecordData> GetHorizonApplicationEntities(DrilldownParams drilldownParams)
        {
            _log.Debug($@"Enter to {GetCallerName()} with params= {drilldownParams}");
            var results = new List<EntityRecordData>();
            // A null SourceRecord or a record of any other type fails this cast and yields an
            // empty list.
            var app = drilldownParams.SourceRecord as paXDPublishedApplicationRecord;
            if (app == null)
            {
                return results;
            }

            // The TryGetValue result is not checked, so a missing "XD_Applications" key leaves c
            // null, and that null is passed straight to SelectSpecificFields.
            DrillDownSchemas.Schemas.TryGetValue("XD_Applications", out IEnumerable<string> c);

            var appFields = app.SelectSpecificFields(c);
            AddEntity(results, CUEntityTypes.cuEntityTypes.appPools, eRelationType.single,appFields);


            // SourceRecord is the same object as app here; its XDTotalSession value becomes the
            // aggregated hzSessions count.
            AddEntity(results, CUEntityTypes.cuEntityTypes.hzSessions, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("XDTotalSession",ValueKey));

            DrillDownSchemas.Schemas.TryGetValue("Folders", out IEnumerable<string> f);

            if (app.Connection != null)
            {
                var siteFields = app.Connection.SelectSpecificFields(f);

                AddEntity(results, CUEntityTypes.cuEntityTypes.horizonSites, eRelationType.single,siteFields);

                // Only the folder ID is lowercased in the comparison below, so this value must
                // already be lowercase to match. For example, folder ID "AB12" becomes "ab12",
                // which matches an hzFarmId of "ab12" but not "AB12".
                var farmsObjectId = app.GetPropertyData<string>("hzFarmId");

                // Takes the first container child of the connection whose type is
                // xdHzFarmsContainer. The null-conditional steps mean missing Children or no match
                // leave farmFolder null, and no farm entry is added.
                var ctrFolderFolder = app.Connection?.Children?.Values.OfType<paXDContainer>().FirstOrDefault(x => x.FolderType == XDFolderTypes.xdHzFarmsContainer);
                var farmFolder = ctrFolderFolder?.Children?.Values.OfType<paXDResourceFolder>().FirstOrDefault(resFolder => resFolder.ID.ToLower() == farmsObjectId);

                if (farmFolder != null)
                {
                    // The farm entity uses the Folders row whose ObjectGuidKey equals the folder's
                    // ID, not the in-memory folder's own fields. Only the first matching row is
                    // used.
                    var farmRecords = QueryRecords(recordsDb, new RecordQuery { Table = "Folders", Predicate = ClusterDataProvider.CreateFilter(ObjectGuidKey, farmFolder.ID) });

                    // A null or empty query result adds no farm entry, and the method still
                    // returns what it has gathered.
                    if (farmRecords != null && farmRecords.Any())
                    {
                        AddEntity(results, CUEntityTypes.cuEntityTypes.farms, eRelationType.single, farmRecords.First().SelectSpecificFields(f));
                    }
                }
            }

            return results;
        }
        /// <summary>
        /// Returns the app as a pubApps entry, its session count, its XD site when it has a
        /// Connection, and the number of delivery groups listed in its XDPubAppsDeliveryGroups
        /// property.
        /// </summary>
        private IEnumerable<EntityRecordData> GetXenDesktopApplicationEntities(DrilldownParams drilldownParams)
        {
            _log.Debug($@"Enter to {GetCallerName()} with params= {drilldownParams}");
            var results = new List<EntityRecordData>();
            var app = drilldownParams.SourceRecord as paXDPublishedApplicationRecord;
            if (app == null)
            {
                return results;
            }

            DrillDownSchemas.Schemas.TryGetValue("XD_Applications", out IEnumerable<string> c);

            var appFields = app.SelectSpecificFields(c);
            AddEntity(results, CUEntityTypes.cuEntityTypes.pubApps, eRelationType.single,appFields);


            AddEntity(results,CUEntityTypes.cuEntityTypes.xdSessions,eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("XDTotalSession",ValueKey));

            DrillDownSchemas.Schemas.TryGetValue("Folders", out IEnumerable<string> f);

            if (app.Connection != null)
            {
                var siteFields = app.Connection.SelectSpecificFields(f);

                AddEntity(results, CUEntityTypes.cuEntityTypes.xdSites, eRelationType.single,siteFields);
            }

            // The property holds semicolon-separated names, and blank or whitespace-only pieces
            // are dropped. For example, "DG1;;DG2; " yields DG1 and DG2, a count of 2.
            var xdPubAppsDeliveryGroups = app.GetPropertyData<string>("XDPubAppsDeliveryGroups")?.Split(';').Where(x => !string.IsNullOrWhiteSpace(x));

            // This is null only when the property value is null. An empty string splits into one
            // blank piece, which is filtered out, so the entry is still added with a count of 0.
            if (xdPubAppsDeliveryGroups != null)
            {
                AddEntity(results, CUEntityTypes.cuEntityTypes.deliveryGroups, eRelationType.single,CreateRecordData(ValueKey,xdPubAppsDeliveryGroups?.Count()));
            }
            return results;
        }
        #endregion

        #region XD Folder + Containers
        /// <summary>
        /// Chooses the entities by the container's FolderType: delivery groups, Horizon farms and
        /// farm containers, or farm folders. Any other folder type gets only the monitored-process
        /// count added after the switch.
        /// </summary>
        private IEnumerable<EntityRecordData> GetFolderEntities(DrilldownParams drilldownParams)
        {
            _log.Debug($@"Enter to {GetCallerName()} with params= {drilldownParams}");
            var results = new List<EntityRecordData>();
            var folder = drilldownParams.SourceRecord as paXDContainer;
            if (folder == null)
            {
                return results;
            }

            DrillDownSchemas.Schemas.TryGetValue("Folders", out  IEnumerable<string> f);
            var myFields = folder.SelectSpecificFields(f);

            // The walks below stop as soon as an ancestor is not a paXDContainer, so a record
            // under a non-container parent gets no site entry.
            var myParent = folder.Parent as paXDContainer;
            switch (folder.FolderType)
            {
                case XDFolderTypes.xdDeliveryGroup:
                    // Climbs to the nearest Site ancestor and adds it once as xdSites. If there is
                    // no Site ancestor, no site entry is added.
                    while (myParent != null)
                    {
                        if (myParent.FolderType == XDFolderTypes.Site)
                        {
                            AddEntity(results, CUEntityTypes.cuEntityTypes.xdSites, eRelationType.single,myParent.SelectSpecificFields(f));
                            break;
                        }
                        myParent = myParent.Parent as paXDContainer;
                    }
                    AddEntity(results, CUEntityTypes.cuEntityTypes.deliveryGroups, eRelationType.single,myFields);
                    AddEntity(results, CUEntityTypes.cuEntityTypes.vdas, eRelationType.aggregated,folder.SelectSpecificField("vdaMachines",ValueKey));
                    AddEntity(results, CUEntityTypes.cuEntityTypes.xdSessions, eRelationType.aggregated,folder.SelectSpecificField("FolderxdUserSessions",ValueKey));
                    AddEntity(results, CUEntityTypes.cuEntityTypes.pubApps, eRelationType.aggregated,folder.SelectSpecificField("xdPublishedApplications",ValueKey));
                    break;
                case XDFolderTypes.xdHzFarm:
                case XDFolderTypes.xdHzFarmsContainer:
                    // Each xdHzFarmFolder ancestor met before the first Cloud or Site adds its own
                    // farms entry, so nested farm folders produce several. The first Cloud or Site
                    // ancestor is added as horizonSites, and the walk ends there.
                    while (myParent != null)
                    {
                        if ( myParent.FolderType == XDFolderTypes.xdHzFarmFolder)
                        {
                            AddEntity(results, CUEntityTypes.cuEntityTypes.farms, eRelationType.single,myParent.SelectSpecificFields(f));
                        }
                        if (myParent.FolderType == XDFolderTypes.Cloud || myParent.FolderType == XDFolderTypes.Site)
                        {
                            AddEntity(results, CUEntityTypes.cuEntityTypes.horizonSites, eRelationType.single,myParent.SelectSpecificFields(f));
                            break;
                        }
                        myParent = myParent.Parent as paXDContainer;
                    }
                    // For both xdHzFarm and xdHzFarmsContainer, the folder itself is reported as a
                    // desktopPools entry.
                    AddEntity(results, CUEntityTypes.cuEntityTypes.desktopPools, eRelationType.single,myFields);
                    // SourceRecord and folder are the same object, so this reads hzMachineCount
                    // from the folder.
                    AddEntity(results, CUEntityTypes.cuEntityTypes.hzVdas, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("hzMachineCount",ValueKey));
                    AddEntity(results, CUEntityTypes.cuEntityTypes.hzSessions, eRelationType.aggregated,folder.SelectSpecificField("HzTotalUserSessions",ValueKey));
                    AddEntity(results, CUEntityTypes.cuEntityTypes.appPools, eRelationType.aggregated,folder.SelectSpecificField("HzAppsCount",ValueKey));
                    break;
                case XDFolderTypes.xdHzFarmFolder:
                    // Only the enclosing Cloud or Site is looked up here, because the folder
                    // itself is the farm added below.
                    while (myParent != null)
                    {
                        if (myParent.FolderType == XDFolderTypes.Cloud || myParent.FolderType == XDFolderTypes.Site)
                        {
                            AddEntity(results,CUEntityTypes.cuEntityTypes.horizonSites,eRelationType.single, myParent.SelectSpecificFields(f));
                            break;
                        }
                        myParent = myParent.Parent as paXDContainer;
                    }
                    AddEntity(results,CUEntityTypes.cuEntityTypes.farms,eRelationType.single,myFields);
                    AddEntity(results,CUEntityTypes.cuEntityTypes.desktopPools,eRelationType.aggregated,folder.SelectSpecificField("HzDesktopPools",ValueKey));
                    AddEntity(results,CUEntityTypes.cuEntityTypes.hzVdas,eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("hzMachineCount",ValueKey));
                    AddEntity(results, CUEntityTypes.cuEntityTypes.hzSessions, eRelationType.aggregated,folder.SelectSpecificField("HzTotalUserSessions",ValueKey));
                    AddEntity(results,CUEntityTypes.cuEntityTypes.appPools,eRelationType.aggregated,folder.SelectSpecificField("HzAppsCount",ValueKey));
                    break;
            }

            // Every record that passed the cast gets this entry, including folder types that no
            // case handles.
            AddEntity(results, CUEntityTypes.cuEntityTypes.processes, eRelationType.aggregated,folder.SelectSpecificField("MonitoredProcesses",ValueKey));
            return results;
        }
        #endregion

        #region XD SiteConnection
        /// <summary>
        /// Returns the site itself plus aggregated counts, with the set of counts chosen by whether
        /// the connection is Horizon. A monitored-process count is added in both branches.
        /// </summary>
        private IEnumerable<EntityRecordData> GetSiteConnectionEntities(DrilldownParams drilldownParams)
        {
            _log.Debug($@"Enter to {GetCallerName()} with params= {drilldownParams}");
            var results = new List<EntityRecordData>();
            var site = drilldownParams.SourceRecord as paXDSiteConnection;
            if (site == null)
            {
                return results;
            }

            var isHorizon = site.IsHorizon;

            DrillDownSchemas.Schemas.TryGetValue("Folders", out  IEnumerable<string> f);
            var siteFields = site.SelectSpecificFields(f);

            // Horizon sites list connection servers, desktop pools, farms, app pools, sessions and
            // machines. Other sites list delivery groups, brokers, sessions, VDAs, published apps
            // and cloud connectors.
            if (isHorizon)
            {
                AddEntity(results, CUEntityTypes.cuEntityTypes.horizonSites, eRelationType.single,siteFields);
                AddEntity(results, CUEntityTypes.cuEntityTypes.connectionServers, eRelationType.aggregated, drilldownParams.SourceRecord.SelectSpecificField("HzConnectionServers",ValueKey));
                AddEntity(results, CUEntityTypes.cuEntityTypes.desktopPools, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("HzDesktopPools",ValueKey));
                AddEntity(results, CUEntityTypes.cuEntityTypes.farms, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("HzFarms",ValueKey));
                AddEntity(results, CUEntityTypes.cuEntityTypes.appPools, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("HzAppsCount",ValueKey));
                AddEntity(results, CUEntityTypes.cuEntityTypes.hzSessions, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("HzTotalUserSessions",ValueKey));
                AddEntity(results, CUEntityTypes.cuEntityTypes.hzVdas, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("hzMachineCount",ValueKey));
            }
            else
            {
                AddEntity(results, CUEntityTypes.cuEntityTypes.xdSites, eRelationType.single, siteFields);
                AddEntity(results, CUEntityTypes.cuEntityTypes.deliveryGroups, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("xdDeliveryGroups",ValueKey));
                AddEntity(results, CUEntityTypes.cuEntityTypes.brokers, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("xdBrokersCount",ValueKey));
                AddEntity(results, CUEntityTypes.cuEntityTypes.xdSessions, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("FolderxdUserSessions",ValueKey));
                AddEntity(results, CUEntityTypes.cuEntityTypes.vdas, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("vdaMachines",ValueKey));
                AddEntity(results, CUEntityTypes.cuEntityTypes.pubApps, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("xdPublishedApplications",ValueKey));
                AddEntity(results, CUEntityTypes.cuEntityTypes.cloudConnectors, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("ConnectorCount",ValueKey));
            }

            AddEntity(results, CUEntityTypes.cuEntityTypes.processes, eRelationType.aggregated,drilldownParams.SourceRecord.SelectSpecificField("MonitoredProcesses",ValueKey));

            // This Select is lazy and is evaluated only by string.Join in the log message, which
            // writes one entity type name per line.
            var drilldowns = results.Select(r => r.CalculatedEntityType.Name);

            _log.Debug($"{GetCallerName()} compelted. Resulted in {results.Count} records. \nDetails= {string.Join("\n", drilldowns)}");
            return results;
        }
        #endregion
    }
}
