/*
 * Builds the lists of related-entity entries that a drill-down shows for an AVD remote app, an AVD
 * user session, the root view, a repository tree node, a host or a datastore. Each builder starts
 * with an empty list and returns it unchanged when the source record is missing or of another
 * type. Otherwise it first adds a "single" entry for the record itself, with its fields trimmed by
 * a named schema from DrillDownSchemas. It then adds parents looked up in the records database
 * passed in, and "aggregated" counts. Every addition goes through AddEntity, so the call order
 * sets the order of entries, and a lookup that returns null just skips its entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology
{
    public partial class TopologyDrillDownProviders
    {
        #region Drilldowns
        /// <summary>
        /// Walks up from a remote app to its application group, then from that group to its
        /// resource group, host pool and workspace. All three of those lookups use GUIDs read from
        /// the group, so none of them run when the group is not found, and the result is then just
        /// the remote app entry.
        /// </summary>
        private IEnumerable<EntityRecordData> BuildAvdRemoteAppRecords(IRecordsDB ramDb,
        DrilldownParams drillDownParams)
        {

            _log.Debug($"Enter to {GetCallerName()} with params= {drillDownParams}");
            List<EntityRecordData> retValue = new List<EntityRecordData>();
            // The as cast yields null for any other record type, so a drill-down on a mismatched
            // record returns an empty list instead of throwing.
            var azureAvdRemoteApp = drillDownParams.SourceRecord as paAvdRemoteApp;
            if (azureAvdRemoteApp == null)
            {
                return retValue;
            }

            // add remote app data
            IEnumerable<string> remoteAppProps;
            // The TryGetValue result is not checked: when the "AvdRemoteApps" key is absent,
            // remoteAppProps stays null and is passed to SelectSpecificFields as it is.
            DrillDownSchemas.Schemas.TryGetValue("AvdRemoteApps", out remoteAppProps);
            AddEntity(retValue, CUEntityTypes.cuEntityTypes.avdRemoteApps,
                eRelationType.single,
                azureAvdRemoteApp.SelectSpecificFields(remoteAppProps));

            // get the avd app group
            var avdApplicationGroup = AzureRecordLookup.GetAvdApplicationGroup(ramDb,
                azureAvdRemoteApp.AvdApplicationGroupGuid);
            if (avdApplicationGroup != null)
            {
                // add data group
                IEnumerable<string> avdApplicationGroupProps;
                DrillDownSchemas.Schemas.TryGetValue("AvdApplicationGroups", out avdApplicationGroupProps);
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.avdApplicationGroups,
                    eRelationType.single,
                    avdApplicationGroup.SelectSpecificFields(avdApplicationGroupProps));

                // find the resource group and add it to retValue
                var resourceGroup = AzureRecordLookup.GetResourceGroup(ramDb,
                    avdApplicationGroup.ResourceGroupGuid);
                if (resourceGroup != null)
                {
                    // AddAzureResourceGroupEntities appends its own entries straight into
                    // retValue, so they land between the application group and the host pool.
                    AddAzureResourceGroupEntities(resourceGroup, retValue);
                }

                // find the avd host pool and add it to retValue
                var avdHostPool = AzureRecordLookup.GetAvdHostPool(ramDb,
                    avdApplicationGroup.HostPoolGuid);

                if (avdHostPool != null)
                {
                    IEnumerable<string> avdHostPoolProps;
                    DrillDownSchemas.Schemas.TryGetValue("AvdHostPools", out avdHostPoolProps);
                    AddEntity(retValue, CUEntityTypes.cuEntityTypes.avdHostPools,
                        eRelationType.single,
                        avdHostPool.SelectSpecificFields(avdHostPoolProps));
                }

                // find the Avd workspace and add it to retValue
                var avdWorkspace = AzureRecordLookup.GetAvdWorkspace(ramDb,
                    avdApplicationGroup.WorkspaceGuid);

                if (avdWorkspace != null)
                {
                    IEnumerable<string> avdWorkspaceProps;
                    DrillDownSchemas.Schemas.TryGetValue("AvdWorkspaces", out avdWorkspaceProps);
                    AddEntity(retValue, CUEntityTypes.cuEntityTypes.avdWorkspaces,
                        eRelationType.single,
                        avdWorkspace.SelectSpecificFields(avdWorkspaceProps));
                }
            }

            // Builds one "Type:key" line per entry for the debug log, reading each entry's
            // related-key property. The projection is lazy and is only run by string.Join on the
            // next line, so it is evaluated just once, while the debug message is being built.
            IEnumerable<string> filter = retValue.Select(d => $"{d.Type}:{d.Properties[CalnoRix.ZalriVio.Schema.Properties.PropertyCatalog.c_relatedKey_propertyinfo.Name]}");
            _log.Debug($"{GetCallerName()} compelted. Resulted in {retValue.Count} records. \nDetails= {string.Join("\n", filter)}");
            return retValue;
        }

        /// <summary>
        /// Unlike the remote app path, a session carries its own host, host pool, workspace and
        /// resource group GUIDs. Each parent is therefore looked up on its own, and any subset of
        /// them may appear. The order is: session, session host, host pool, workspace, resource
        /// group.
        /// </summary>
        private IEnumerable<EntityRecordData> BuildAvdUserSessionRecords(IRecordsDB ramDb, DrilldownParams drillDownParams)
        {
            _log.Debug($"Enter to {GetCallerName()} with params= {drillDownParams}");
            List<EntityRecordData> retValue = new List<EntityRecordData>();
            var avdUserSession = drillDownParams.SourceRecord as paAvdUserSession;
            if (avdUserSession == null)
            {
                return retValue;
            }

            //add session data
            IEnumerable<string> sessionProps;
            // Session fields are trimmed with the "SessionsView" schema and the session host with
            // "ComputerView", rather than with AVD-specific schema keys.
            DrillDownSchemas.Schemas.TryGetValue("SessionsView", out sessionProps);
            AddEntity(retValue, CUEntityTypes.cuEntityTypes.avdUserSessions,
                eRelationType.single,
                avdUserSession.SelectSpecificFields(sessionProps));

            // find the Avd host and add it to retValue
            var avdSessionHost = AzureRecordLookup.GetAzureMachine(ramDb,
                avdUserSession.AvdSessionHostGuid);
            // The host is fetched as an Azure machine record but added under the avdMachines
            // entity type.
            if (avdSessionHost != null)
            {
                IEnumerable<string> avdSessionHostProps;
                DrillDownSchemas.Schemas.TryGetValue("ComputerView", out avdSessionHostProps);
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.avdMachines,
                    eRelationType.single,
                    avdSessionHost.SelectSpecificFields(avdSessionHostProps));
            }

            // find the Avd host pool and add it to retValue
            var avdHostPool = AzureRecordLookup.GetAvdHostPool(ramDb,
                avdUserSession.AvdHostPoolGuid);
            if (avdHostPool != null)
            {
                IEnumerable<string> avdHostPoolProps;
                DrillDownSchemas.Schemas.TryGetValue("AvdHostPools", out avdHostPoolProps);
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.avdHostPools,
                    eRelationType.single,
                    avdHostPool.SelectSpecificFields(avdHostPoolProps));
            }

            // find the Avd workspace and add it to retValue
            var avdWorkspace = AzureRecordLookup.GetAvdWorkspace(ramDb,
                avdUserSession.AvdWorkspaceGuid);
            if (avdWorkspace != null)
            {
                IEnumerable<string> avdWorkspaceProps;
                DrillDownSchemas.Schemas.TryGetValue("AvdWorkspaces", out avdWorkspaceProps);
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.avdWorkspaces,
                    eRelationType.single,
                    avdWorkspace.SelectSpecificFields(avdWorkspaceProps));
            }
            // The resource group is looked up from the session's own GUID and added last, whether
            // or not the host, pool or workspace were found.
            var resourceGroup = AzureRecordLookup.GetResourceGroup(ramDb, avdUserSession.ResourceGroupGuid);
            if (resourceGroup != null)
            {
                AddAzureResourceGroupEntities(resourceGroup, retValue);
            }

            // Same debug summary as in the remote app builder: one "Type:key" line per entry in
            // retValue.
            IEnumerable<string> filter = retValue.Select(d => $"{d.Type}:{d.Properties[CalnoRix.ZalriVio.Schema.Properties.PropertyCatalog.c_relatedKey_propertyinfo.Name]}");
            _log.Debug($"{GetCallerName()} compelted. Resulted in {retValue.Count} records. \nDetails= {string.Join("\n", filter)}");
            return retValue;
        }

        /// <summary>
        /// Entry for general view drilldowns
        /// </summary>
        /// <param name="drilldownParams"></param>
        /// <returns></returns>
        private IEnumerable<EntityRecordData> BuildRootRecords(DrilldownParams drilldownParams)
        {
            // Reads everything from the source record's own fields and does no database lookups.
            List<EntityRecordData> retValue = new List<EntityRecordData>();
            var record = drilldownParams.SourceRecord;

            if (record == null)
            {
                return retValue;
            }

            // prepare the drilldowns
            IEnumerable<string> tableSchema;
            // The record's own row is added as a datacenters entry only when the table has a
            // schema, while the eight aggregated counts below are added regardless of that.
            if (DrillDownSchemas.Schemas.TryGetValue(drilldownParams.Table, out tableSchema))
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.datacenters, eRelationType.single,
                    record.SelectSpecificFields(tableSchema));

            // Each aggregated entry copies one named field of the record under ValueKey; for
            // example, the record's "Clusters" field becomes the value shown for the clusters
            // entity.
            AddEntity(retValue, CUEntityTypes.cuEntityTypes.clusters, eRelationType.aggregated,
                record.SelectSpecificField("Clusters", ValueKey));

            AddEntity(retValue, CUEntityTypes.cuEntityTypes.hosts, eRelationType.aggregated,
                record.SelectSpecificField("HostCount", ValueKey));

            AddEntity(retValue, CUEntityTypes.cuEntityTypes.vms, eRelationType.aggregated,
                record.SelectSpecificField("VMHostCount", ValueKey));

            AddEntity(retValue, CUEntityTypes.cuEntityTypes.userSessions, eRelationType.aggregated,
                record.SelectSpecificField("UserSessions", ValueKey));

            AddEntity(retValue, CUEntityTypes.cuEntityTypes.processes, eRelationType.aggregated,
                record.SelectSpecificField("MonitoredProcesses", ValueKey));

            // The root view reads "DatastoreCount", whereas the repository view reads
            // "HostsDatastoreCount".
            AddEntity(retValue, CUEntityTypes.cuEntityTypes.datastores, eRelationType.aggregated,
                record.SelectSpecificField("DatastoreCount", ValueKey));

            AddEntity(retValue, CUEntityTypes.cuEntityTypes.gpus, eRelationType.aggregated,
                record.SelectSpecificField("GPUs", ValueKey));

            AddEntity(retValue, CUEntityTypes.cuEntityTypes.vgpus, eRelationType.aggregated,
                record.SelectSpecificField("vGPUs", ValueKey));

            return retValue;
        }

        /// <summary>
        /// Entry for drilldown view drilldowns like clusters, cluster-hosts, hosts, hosts-hosts etc...
        /// </summary>
        /// <param name="ramdb"></param>
        /// <param name="drilldownParams"></param>
        /// <returns></returns>
        private IEnumerable<EntityRecordData> BuildRepositoryRecords(IRecordsDB ramdb, DrilldownParams drilldownParams)
        {
            // The node is located through RepositoryTree by drilldownParams.KeyValue, not through
            // SourceRecord.
            List<EntityRecordData> retValue = new List<EntityRecordData>();

            var objectGuid = drilldownParams.KeyValue;

            //Locate the object of the drilldown request
            var sourceDrilldownRecord = RepositoryTree.FindRecordByGuid(objectGuid);
            // A GUID that is not in the tree is logged at Info level, and the method returns an
            // empty list.
            if (sourceDrilldownRecord == null)
            {
                _log.Info($"The objectGuid [{objectGuid}] was not found in [{drilldownParams.Table}].");
                return retValue;
            }

            //Add source objects schema (Cluster data)
            IEnumerable<string> tableSchema;
            {
                // The drilled node is added under the clusters entity type, whatever the table
                // name is.
                if (DrillDownSchemas.Schemas.TryGetValue(drilldownParams.Table, out tableSchema))
                {
                    var clusterProperties = sourceDrilldownRecord.SelectSpecificFields(tableSchema);
                    AddEntity(retValue, CUEntityTypes.cuEntityTypes.clusters, eRelationType.single, clusterProperties);
                }
            }
            //Add datacenter data
            var dataCenterProperties = sourceDrilldownRecord.Parent.oData.Record.SelectSpecificFields(tableSchema);
            // The parent's record is trimmed with the node's own tableSchema, so the datacenter
            // entry shows only the columns named for the node's table.
            AddEntity(retValue, CUEntityTypes.cuEntityTypes.datacenters, eRelationType.single,
                dataCenterProperties);
            #region vms
            {
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.vms, eRelationType.aggregated,
                    sourceDrilldownRecord.SelectSpecificField("VMHostCount", ValueKey));
            }
            #endregion

            #region User Sessions
            {
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.userSessions, eRelationType.aggregated,
                    sourceDrilldownRecord.SelectSpecificField("UserSessions", ValueKey));
            }
            #endregion

            #region Processes
            {
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.processes, eRelationType.aggregated,
                    sourceDrilldownRecord.SelectSpecificField("MonitoredProcesses", ValueKey));
            }
            #endregion

            #region Hosts
            {
                // As with the other counts here, hosts comes from a field already stored on the
                // node ("HostCount") rather than from a query.
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.hosts, eRelationType.aggregated,
                    sourceDrilldownRecord.SelectSpecificField("HostCount", ValueKey));
            }
            #endregion

            #region Datastores
            {
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.datastores, eRelationType.aggregated,
                    sourceDrilldownRecord.SelectSpecificField("HostsDatastoreCount", ValueKey));
            }
            #endregion

            #region GPUs
            {
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.gpus, eRelationType.aggregated,
                    sourceDrilldownRecord.SelectSpecificField("GPUs", ValueKey));
            }
            #endregion

            #region vGPUs
            {
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.vgpus, eRelationType.aggregated,
                    sourceDrilldownRecord.SelectSpecificField("vGPUs", ValueKey));
            }
            #endregion

            return retValue;
        }

        /// <summary>
        /// Adds the host, then its parent container, then VM, GPU and vGPU counts taken from host
        /// fields. It ends with a datastore count obtained by querying the "Datastores on Hosts"
        /// table.
        /// </summary>
        private IEnumerable<EntityRecordData> BuildHostRecords(IRecordsDB ramDb, DrilldownParams drilldownParams)
        {
            List<EntityRecordData> retValue = new List<EntityRecordData>();

            //Locate the object of the drilldown request
            if ((drilldownParams.SourceRecord == null)) { return retValue; }
            var host = drilldownParams.SourceRecord;

            #region set host

            IEnumerable<string> tableSchema;
            if (DrillDownSchemas.Schemas.TryGetValue(drilldownParams.Table, out tableSchema))
            {
                var hostProps = host.SelectSpecificFields(tableSchema);
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.hosts, eRelationType.single, hostProps);
            }

            #endregion

            #region set parents

            // For a source record that is not a paHostRecord, the_host is null, and ?. leaves hvc
            // null. No parent entry is added, but the counts below are still read from the record.
            paHostRecord the_host = host as paHostRecord;
            paHypervisorHostContainter hvc = the_host?.Parent;

            // If there is a parent container, add it

            if (hvc != null)
            {
                // AddHyperContainerEntities appends the container's entries straight into
                // retValue, so they appear between the host entry and its resource counts.
                AddHyperContainerEntities(hvc, retValue);
            }


            #endregion

            #region Add Host resorces - vms / gpu 

            // The host-level fields are named "VMCount", "TotalGpuCount" and "TotalVGpuCount",
            // which differ from the field names read in the root and repository views.
            AddEntity(retValue, CUEntityTypes.cuEntityTypes.vms, eRelationType.aggregated,
                host.SelectSpecificField("VMCount", ValueKey));
            AddEntity(retValue, CUEntityTypes.cuEntityTypes.gpus, eRelationType.aggregated,
                host.SelectSpecificField("TotalGpuCount", ValueKey));
            AddEntity(retValue, CUEntityTypes.cuEntityTypes.vgpus, eRelationType.aggregated,
                host.SelectSpecificField("TotalVGpuCount", ValueKey));

            // The rows whose HostGuid matches the drill-down key are counted. For example, three
            // matching rows give a datastores entry with value 3. Zero rows, or a null result, add
            // no datastores entry at all.
            IEnumerable<paRecord> datastoreRecords = QueryRecords(ramDb, new RecordQuery
            {
                Table = "Datastores on Hosts",
                Predicate = ClusterDataProvider.CreateFilter("HostGuid", drilldownParams.KeyValue)
            });
            if (datastoreRecords != null)
                if (datastoreRecords.Any())
                {
                    AddEntity(retValue, CUEntityTypes.cuEntityTypes.datastores, eRelationType.aggregated,
                        CreateRecordData(ValueKey, datastoreRecords.Count(), null));
                }

            #endregion

            return retValue;
        }

        /// <summary>
        /// This is the reverse of the host lookup. It finds the "Datastores on Hosts" rows for this
        /// datastore's GUID, counts them as hosts, and then rolls the hosts up into cluster and
        /// datacenter entries through a ContainerCollector.
        /// </summary>
        private IEnumerable<EntityRecordData> BuildDatastoreRecords(IRecordsDB ramDb,
            DrilldownParams drilldownParams)
        {
            List<EntityRecordData> retValue = new List<EntityRecordData>();

            //Locate the datastore of the drilldown request
            var datastore = drilldownParams.SourceRecord;
            if ((datastore == null)) { return retValue; }
            // The KeyValue is used as the DatastoreGuid filter value for the query below.
            string thisDatastoreGuids = drilldownParams.KeyValue;
            
            IEnumerable<string> tableSchema;
            if (DrillDownSchemas.Schemas.TryGetValue(drilldownParams.Table, out tableSchema))
            {
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.datastores, eRelationType.single,
            datastore.SelectSpecificFields(tableSchema));
            }

            IEnumerable<paRecord> hostRecords = QueryRecords(ramDb, new RecordQuery
            {
                Table = "Datastores on Hosts",
                Predicate = ClusterDataProvider.CreateFilter("DatastoreGuid", thisDatastoreGuids)
            });
            // When no rows match, the result holds only the datastore's own entry.
            if (hostRecords != null && hostRecords.Count() > 0)
            {
                var collector = new ContainerCollector();
                // The hosts count is the number of matching rows, so a host that appears on
                // several rows for this datastore is counted once per row.
                AddEntity(retValue, CUEntityTypes.cuEntityTypes.hosts, eRelationType.aggregated,
                    CreateRecordData(ValueKey, hostRecords.Count(), null));

                // Both sets must exist before CollectFolders runs, because it fills them from each
                // host's container obtained through DelegateCache.Instance.GetHostContainer.
                // Because they are HashSets, an ID contributed by several hosts is kept and
                // counted only once.
                collector.HostIds = new HashSet<string>();
                collector.FolderIds = new HashSet<string>();
                hostRecords.Select(DelegateCache.Instance.GetHostContainer).ForEach(collector.CollectFolders);

                if (collector.HostIds != null && collector.HostIds.Count > 0)
                {
                    var clusterKeys = new Dictionary<string, string>();
                    // The key name joins the category name with KeysFieldName, and the value is
                    // the comma-joined IDs. For example, the IDs "a" and "b" give "a,b" and a
                    // clusters count of 2. The set's enumeration order decides the order of the
                    // joined IDs.
                    clusterKeys.Add($"{eDrillDownObjectCategory.clusters}{KeysFieldName}", string.Join(",", collector.HostIds));
                    AddEntity(retValue, CUEntityTypes.cuEntityTypes.clusters, eRelationType.aggregated,
                        CreateRecordData(ValueKey, collector.HostIds.Count, null), clusterKeys);
                }

                if (collector.FolderIds != null)
                {
                    if (collector.FolderIds.Count > 0)
                    {
                        var dataCenterKeys = new Dictionary<string, string>();
                        // Same scheme for datacenters: the distinct folder IDs are comma-joined
                        // under the dataCenters key, and their number becomes the aggregated
                        // value.
                        dataCenterKeys.Add($"{eDrillDownObjectCategory.dataCenters}{KeysFieldName}", string.Join(",", collector.FolderIds));
                        AddEntity(retValue, CUEntityTypes.cuEntityTypes.datacenters, eRelationType.aggregated,
                            CreateRecordData(ValueKey, collector.FolderIds.Count, null), dataCenterKeys);
                    }
                }
            }
            return retValue;
        }

        #endregion
    }

}
