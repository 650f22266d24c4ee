/*
 * Builds the drill-down entity list for a topology node, with one provider per kind of source
 * record: Azure machine, XenDesktop broker, cloud connector, AWS computer and generic machine.
 * Each provider casts drilldownParams.SourceRecord to the type it expects and returns an empty
 * list when the cast fails. Otherwise it appends entities through AddEntity, choosing which fields
 * to project by looking up named lists in DrillDownSchemas.Schemas. Some entries are counts or
 * markers derived from queries against recordsDb rather than plain record fields. The broker and
 * cloud connector providers share AddFolderEntities to append the site of the record's connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology
{
    // This class implements the drill down providers for the topology tree nodes
    public partial class TopologyDrillDownProviders
    {
        /// <summary>
        /// Collects the Azure machine's computer view, a disks entry when vDisks rows are managed
        /// by it, the entities from DrillDownAzureMachine, and for AVD machines the host pool,
        /// workspace and user session count.
        /// </summary>
        private IEnumerable<EntityRecordData> GetAzureMachineDrilldown(IRecordsDB recordsDb,
            DrilldownParams drilldownParams)
        {
            _log.Debug($"Enter to {GetCallerName()} with params= {drilldownParams}");

            var machines = new List<EntityRecordData>();
            var paAzureMachineRecord = drilldownParams.SourceRecord as paAzureMachineRecord;

            if (paAzureMachineRecord == null)
            {
                return machines;
            }

            IEnumerable<string> p;
            // The lookup result is not tested here, unlike the other providers; if "ComputerView"
            // is absent, p stays null and is passed to SelectSpecificFields as is.
            DrillDownSchemas.Schemas.TryGetValue("ComputerView", out p);


            this.AddEntity(machines, CUEntityTypes.cuEntityTypes.azMachines, eRelationType.single, paAzureMachineRecord.SelectSpecificFields(p, null));
            // SourceRecord was already cast to paAzureMachineRecord above, so the vDisks query
            // runs only when that record is not also a paMachineRecord.
            if (!(drilldownParams.SourceRecord is paMachineRecord))
            {
                string id = paAzureMachineRecord.ID;
                var query = new RecordQuery
                {
                    Table = "vDisks",
                    Predicate = ClusterDataProvider.CreateFilter("AZVDManagedByGUID", id)
                };
                // Matches vDisks rows whose AZVDManagedByGUID equals this machine's ID.
                var disks = this.QueryRecords(recordsDb, query);
                if (disks?.Any() == true)
                {
                    // The disks entry carries no count: only the machine ID under ObjectGuidKey
                    // and DisksKey as its name, and it is added only when at least one disk row
                    // matched.
                    ZalriVioRecordData fields2 = CreateRecordData(new List<Tuple<string, object>>
                    {
                        Tuple.Create<string, object>(ObjectGuidKey, id),
                        Tuple.Create<string, object>(NameKey, DisksKey)
                    });
                    this.AddEntity(machines, CUEntityTypes.cuEntityTypes.azDisks, eRelationType.single, fields2, null);
                }
            }
            // The nested call receives a fresh DrilldownParams with only SourceRecord set, so any
            // other settings on the incoming params are not passed along.
            IEnumerable<EntityRecordData> processesRecordData = DrillDownAzureMachine(new DrilldownParams
            {
                SourceRecord = paAzureMachineRecord
            });
            IEnumerable<EntityRecordData> collection;
            collection = (processesRecordData);
            // The nested result is appended only when it is not null; a null result leaves the
            // list unchanged.
            bool collectionIsNotNull = collection != null; if (collectionIsNotNull)
            {
                machines.AddRange(collection);
            }

            if (paAzureMachineRecord.IsAvdMachine)
            {
                // The host pool is resolved by AvdHostPoolGuid, and the workspace is looked up
                // only when that pool is found.
                paAvdHostPoolRecord paAvdHostPoolRecord = global::FolderTreeSync.AzureRecordLookup.GetAvdHostPool(recordsDb, paAzureMachineRecord.AvdHostPoolGuid);

                if (paAvdHostPoolRecord != null)
                {
                    IEnumerable<string> p4;
                    DrillDownSchemas.Schemas.TryGetValue("AvdHostPools", out p4);
                    this.AddEntity(machines, CUEntityTypes.cuEntityTypes.avdHostPools, eRelationType.single, paAvdHostPoolRecord.SelectSpecificFields(p4, null));

                    paAvdWorkspace paAvdWorkspace = global::FolderTreeSync.AzureRecordLookup.GetAvdWorkspace(recordsDb, paAvdHostPoolRecord.WorkspaceGuid);
                    if (paAvdWorkspace != null)
                    {
                        IEnumerable<string> p5;
                        DrillDownSchemas.Schemas.TryGetValue("AvdWorkspaces", out p5);
                        this.AddEntity(machines, CUEntityTypes.cuEntityTypes.avdWorkspaces, eRelationType.single, paAvdWorkspace.SelectSpecificFields(p5, null));
                    }
                }
                // The user session count is added for every AVD machine, even when the host pool
                // lookup returned null.
                this.AddEntity(machines, CUEntityTypes.cuEntityTypes.avdUserSessions, eRelationType.aggregated, paAzureMachineRecord.SelectSpecificField("AvdUserSessions", "value", null));
            }
            // Evaluated lazily inside string.Join; an entry with null Fields or no name
            // contributes a null item, which Join writes as an empty line.
            var names = machines.Select(x => x.Fields?.GetPropertyValue(NameKey)?.ToString());
            _log.Debug($"{GetCallerName()} compelted. Resulted in {machines.Count} records. \nDetails= {string.Join("\n", names)}");

            return machines;
        }
        /// <summary>
        /// Appends the site entity for the record's connection to the given list and returns that
        /// same list. A null list is replaced by a new one, but the caller's variable is not
        /// updated. A null record or connection adds nothing.
        /// </summary>
        private IEnumerable<EntityRecordData> AddFolderEntities(List<EntityRecordData> entities,
            paXDResourceRecord resourceRecord)
        {
            if (entities == null)
            {
                entities = new List<EntityRecordData>();
            }
            if (resourceRecord == null)
            {
                return entities;
            }
            if (resourceRecord.Connection != null)
            {
                // IsHorizon picks between horizonSites and xdSites; for example, a Horizon
                // connection yields a horizonSites entry built from the container's "Folders"
                // fields.
                bool isAHorizonConnection = resourceRecord.Connection.IsHorizon;
                paXDContainer paXDContainer = resourceRecord.Connection;
                if (paXDContainer != null)
                {
                    IEnumerable<string> p6;
                    // When the "Folders" schema is missing, no site entry is added and the list is
                    // returned unchanged.
                    if (DrillDownSchemas.Schemas.TryGetValue("Folders", out p6))
                    {
                        ZalriVioRecordData fields = paXDContainer.SelectSpecificFields(p6, null); this.AddEntity(
                            entities, isAHorizonConnection ? CUEntityTypes.cuEntityTypes.horizonSites : CUEntityTypes.cuEntityTypes.xdSites, eRelationType.single,
                            fields);
                    }
                }
            }
            return entities;
        }

        /// <summary>
        /// Builds the broker's machine entry, a registered desktops count for Cm folders, and its
        /// site entry.
        /// </summary>
        private IEnumerable<EntityRecordData> GetXenDesktopBrokerDrilldown(IRecordsDB recordsDb, DrilldownParams drilldownParams)
        {
            _log.Debug($"Enter to {GetCallerName()} with params= {drilldownParams}");
            List<EntityRecordData> computers = new List<EntityRecordData>();
            var paXDBrokerRecord = drilldownParams.SourceRecord as paXDBrokerRecord;

            if (paXDBrokerRecord == null)
            {
                return computers;
            }

            // Cm is the default when the broker has no parent; for example, a broker whose
            // parent's FolderType is something other than Cm gets only the machine and site
            // entries.
            XDFolderTypes folderType = XDFolderTypes.Cm;
            // The assignment compiles because paXDBrokerRecord is a paXDResourceRecord, which is
            // the type AddFolderEntities takes.
            paXDResourceRecord connection = paXDBrokerRecord;
            if (connection?.Parent != null)
            {
                folderType = connection.Parent.FolderType;
            }

            IEnumerable<string> c2;
            if (DrillDownSchemas.Schemas.TryGetValue("ComputerView", out c2))
            {
                ZalriVioRecordData fields = paXDBrokerRecord.SelectSpecificFields(c2, null);
                this.AddEntity(computers, CUEntityTypes.cuEntityTypes.machines, eRelationType.single, fields);
                // The registered desktops count sits inside the schema check, so a missing
                // "ComputerView" schema drops it as well as the machine entry.
                if (folderType == XDFolderTypes.Cm)
                {
                    this.AddEntity(computers, CUEntityTypes.cuEntityTypes.registeredDesktops, eRelationType.aggregated,
                        paXDBrokerRecord.SelectSpecificField("xdRegisteredDesktops", "value", null));
                }
            }

            // The returned value is not used, because AddFolderEntities appends directly to
            // computers, which is the list returned below.
            IEnumerable<EntityRecordData> edges = this.AddFolderEntities(computers, connection);
            var names = computers.Select(x => x.Fields?.GetPropertyValue("Name")?.ToString());
            _log.Debug($"{GetCallerName()} compelted. Resulted in {computers.Count} records. \nDetails= {string.Join("\n", names)}");
            return computers;
        }

        /// <summary>
        /// Works like the broker provider but adds no registered desktops count; the connector's
        /// site is appended through AddFolderEntities.
        /// </summary>
        private IEnumerable<EntityRecordData> GetCloudConnectorDrilldown(IRecordsDB recordsDb, DrilldownParams drilldownParams)
        {
            _log.Debug($"Enter to {GetCallerName()} with params= {drilldownParams}");
            List<EntityRecordData> computers = new List<EntityRecordData>();
            var cloudConnectorRecord = drilldownParams.SourceRecord as CloudConnectorRecord;

            if (cloudConnectorRecord == null)
            {
                return computers;
            }

            IEnumerable<string> c2;
            if (DrillDownSchemas.Schemas.TryGetValue("ComputerView", out c2))
            {
                ZalriVioRecordData fields = cloudConnectorRecord.SelectSpecificFields(c2, null);
                this.AddEntity(computers, CUEntityTypes.cuEntityTypes.machines, eRelationType.single, fields);
            }
            IEnumerable<EntityRecordData> edges = this.AddFolderEntities(computers, cloudConnectorRecord);
            var names = computers.Select(x => x.Fields?.GetPropertyValue("Name")?.ToString());
            _log.Debug($"{GetCallerName()} compelted. Resulted in {computers.Count} records. \nDetails= {string.Join("\n", names)}");
            return computers;
        }

        /// <summary>
        /// Yields at most the single awsInstances entry and adds no site, so the result is empty
        /// when "ComputerView" is missing.
        /// </summary>
        private IEnumerable<EntityRecordData> GetAwsComputerDrilldown(IRecordsDB recordsDb, DrilldownParams drilldownParams)
        {
            _log.Debug($"Enter to {GetCallerName()} with params= {drilldownParams}");
            List<EntityRecordData> computers = new List<EntityRecordData>();
            var paAwsComputerResourceRecord = drilldownParams.SourceRecord as paAwsComputerResourceRecord;

            if (paAwsComputerResourceRecord == null)
            {
                return computers;
            }

            IEnumerable<string> c2;
            if (DrillDownSchemas.Schemas.TryGetValue("ComputerView", out c2))
            {
                ZalriVioRecordData fields = paAwsComputerResourceRecord.SelectSpecificFields(c2, null);
                this.AddEntity(computers, CUEntityTypes.cuEntityTypes.awsInstances, eRelationType.single, fields);
            }
            var names = computers.Select(x => x.Fields?.GetPropertyValue("Name")?.ToString());
            _log.Debug($"{GetCallerName()} compelted. Resulted in {computers.Count} records. \nDetails= {string.Join("\n", names)}");
            return computers;
        }

        /// <summary>
        /// Builds the machine entry plus aggregated counts for user sessions, logical disks, GPUs,
        /// vGPUs and processes.
        /// </summary>
        private IEnumerable<EntityRecordData> GetMachineDrilldown(IRecordsDB recordsDb, DrilldownParams drilldownParams)
        {
            _log.Debug($"Enter to {GetCallerName()} with params= {drilldownParams}");
            var machines = new List<EntityRecordData>();
            paMachineRecord paMachineRecord = drilldownParams.SourceRecord as paMachineRecord;

            if (paMachineRecord == null)
            {
                return machines;
            }

            IEnumerable<string> p4;
            if (DrillDownSchemas.Schemas.TryGetValue("ComputerView", out p4))
            {
                ZalriVioRecordData fields = paMachineRecord.SelectSpecificFields(p4, null);
                this.AddEntity(machines, CUEntityTypes.cuEntityTypes.machines, eRelationType.single, fields);
            }
            // User sessions and logical disks are added without a schema check, each projecting a
            // single record field under "value".
            this.AddEntity(machines, CUEntityTypes.cuEntityTypes.userSessions, eRelationType.aggregated,
                drilldownParams.SourceRecord.SelectSpecificField("oUserSessions", "value", null));
            this.AddEntity(machines, CUEntityTypes.cuEntityTypes.logicalDisks, eRelationType.aggregated,
                drilldownParams.SourceRecord.SelectSpecificField("TotalLogicalDisks", "value", null));
            // GPUs are matched by HostName and vGPUs by sName against VMName. Each query is
            // skipped when its key is null or empty.
            string hostname = paMachineRecord.GetPropertyValue("HostName")?.ToString();
            if (!string.IsNullOrEmpty(hostname))
            {
                var query = new RecordQuery
                { Table = "GPUs", Predicate = ClusterDataProvider.CreateFilter("HostName", hostname) };
                var gpus = this.QueryRecords(recordsDb, query);
                // The count is added only when at least one row matched; for example, three
                // matching GPU rows produce a gpus entry whose value is 3.
                if (gpus?.Any() == true)
                {
                    this.AddEntity(machines, CUEntityTypes.cuEntityTypes.gpus, eRelationType.aggregated, CreateRecordData(
                        "value", gpus.Count(), null));
                }
            }
            if (!string.IsNullOrEmpty(paMachineRecord.sName))
            {
                var query = new RecordQuery
                { Table = "vGPUs", Predicate = ClusterDataProvider.CreateFilter("VMName", paMachineRecord.sName) };
                var vgpus = this.QueryRecords(recordsDb, query);
                if (vgpus?.Any() == true)
                {
                    this.AddEntity(machines, CUEntityTypes.cuEntityTypes.vgpus, eRelationType.aggregated, CreateRecordData(
                        "value", vgpus.Count(), null));
                }
            }

            // A processes entry is always added. When MonitoredProcesses carries the NA tag,
            // TotalProcesses is used instead, so the node still shows a process count.
            PerfData C2 = (PerfData)paMachineRecord.GetPropertyValue("MonitoredProcesses");
            if (C2.Tag == PerfData.NA.Tag)
            {
                this.AddEntity(machines, CUEntityTypes.cuEntityTypes.processes, eRelationType.aggregated,
                    drilldownParams.SourceRecord.SelectSpecificField("TotalProcesses", "value", null));
            }
            else
            {
                this.AddEntity(machines, CUEntityTypes.cuEntityTypes.processes, eRelationType.aggregated,
                    drilldownParams.SourceRecord.SelectSpecificField("MonitoredProcesses", "value", null));
            }
            // Names are read with the literal "Name" key; the Azure provider uses NameKey for the
            // same summary log.
            var names = machines.Select(x => x.Fields?.GetPropertyValue("Name")?.ToString());
            _log.Debug($"{GetCallerName()} compelted. Resulted in {machines.Count} records. \nDetails= {string.Join("\n", names)}");

            return machines;
        }
    }
}
