/*
 * Builds the drill-down entity lists for NetScaler connection, load balancer, gateway, and Azure
 * Virtual Desktop workspace, host pool and application group records. Each method logs its entry
 * and returns an empty list when the source record is not the expected type. Otherwise it appends
 * the record itself as a single entity, narrowed to the columns DrillDownSchemas holds for its
 * table. It then adds related records, reached through the record's Connection or through
 * AzureRecordLookup against the db, and aggregated entities that each carry one count field read
 * under ValueKey. The finished list is logged with every record serialised before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using libCalnoRixCommonLIB;
using log4net;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hpe;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.Hypervisors.vCenter;
using CalnoRix.ZalriVio.Client.Records.Nutanix.v2._0;
using CalnoRix.ZalriVio.Client.Records.Nutanix.v3._0;
using CalnoRix.ZalriVio.Client.Records.ViewPools;
using CalnoRix.ZalriVio.Client.Records.VMWare;
using CalnoRix.ZalriVio.Client.Records.VMWare.Horizon;
using CalnoRix.ZalriVio.Client.Records.XenApp;
using CalnoRix.ZalriVio.Client.Records.XenApp.XenApp2._3;
using CalnoRix.ZalriVio.Client.Records.XenApp.XenDesktop4._9;
using CalnoRix.ZalriVio.Client.Records.XenApp.XenDesktop5;
using CalnoRix.ZalriVio.Client.Records.XenApp.zzUntested76.XenDesktop7._0;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.CommunicationExceptions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using CalnoRix.ZalriVio.Client.Records.Citrix.Vad;
using CalnoRix.ZalriVio.Client.Records.Citrix.Vad.Vad7;
using CalnoRix.ZalriVio.Client.Records.CustomRecords;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.Storefront;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology
{
    public partial class TopologyDrillDownProviders
    {
        #region Net Scaler 
        /// <summary>
        /// Schema keys shared by several methods: Conts_NetScalers is used by the NetScaler, load
        /// balancer and gateway drill-downs to shape the connection entity.
        /// </summary>
        private const string Conts_LoadBalancers = "LoadBalancers";
        private const string Conts_NetScalers = "NetScalers";
        /// <summary>
        /// Yields at most four entries, in this order: the connection as a single entity, then
        /// aggregated counts for load balancers, gateways and HDX sessions.
        /// </summary>
        private IEnumerable<EntityRecordData> GetNetScalerDrilldownData(DrilldownParams p)
        {
            _log.Debug(
                $"Enter to {GetCallerName()} with params= {p}"
                );
            var Entities = new List<EntityRecordData>();
            // The type pattern both checks and binds, and it is false for a null SourceRecord, so
            // null and foreign record types both give an empty list.
            if (!(p.SourceRecord is paNetScalerConnection netScaler)) return Entities;
            // The TryGetValue result is ignored, so a missing key leaves columns at its default of
            // null, and that value is passed to SelectSpecificFields unchanged.
            DrillDownSchemas.Schemas.TryGetValue(Conts_NetScalers, out var columns);
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.netScalers, eRelationType.single,
                netScaler.SelectSpecificFields(columns), null
                );
            // An aggregated entity holds only the single named field, here TotalLBs, placed under
            // ValueKey rather than the full record.
            AddEntity(
                Entities, CUEntityTypes.cuEntityTypes.loadBalancers, eRelationType.aggregated,
                netScaler.SelectSpecificField("TotalLBs", ValueKey), null
                );
            // p.SourceRecord is the same object as netScaler after the pattern match, so reading
            // TotalGWs and HDXSessionsNumber through it reads the same record.
            AddEntity(
                Entities, CUEntityTypes.cuEntityTypes.gateways, eRelationType.aggregated,
                p.SourceRecord.SelectSpecificField("TotalGWs", ValueKey), null
                );
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.hdxSessions, eRelationType.aggregated,
                p.SourceRecord.SelectSpecificField("HDXSessionsNumber", ValueKey), null
                );
            // The detail string is built on every call, whatever the log level, because the
            // interpolated argument is evaluated before Debug is called.
            _log.Debug(
                $"{GetCallerName()} compelted. Resulted in {Entities.Count} records. \nDetails= {String.Join("\n", Entities.Select(e => e.Record.SerialiseToString()))}"
                );
            return Entities;
        }
        /// <summary>
        /// Yields the load balancer itself and, when it has one, its NetScaler connection: one
        /// entry without a Connection, two with it.
        /// </summary>
        private IEnumerable<EntityRecordData> GetLoadBalancerDrilldownData(DrilldownParams p)
        {
            _log.Debug(
                $"Enter to {GetCallerName()} with params= {p}"
                );
            var Entities = new List<EntityRecordData>();
            if (!(p.SourceRecord is paLoadBalancerRecord loadBalancer)) return Entities;
            DrillDownSchemas.Schemas.TryGetValue(Conts_LoadBalancers, out var columns);
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.loadBalancers, eRelationType.single,
                loadBalancer.SelectSpecificFields(columns), null
                );
            // columns is reassigned to the NetScaler schema before the null check, so this lookup
            // runs even when no connection entity is added.
            DrillDownSchemas.Schemas.TryGetValue(Conts_NetScalers, out columns);
            if (loadBalancer.Connection != null)
                AddEntity(Entities, CUEntityTypes.cuEntityTypes.netScalers, eRelationType.single,
                    loadBalancer.Connection.SelectSpecificFields(columns), null
                    );
            _log.Debug(
                $"{GetCallerName()} compelted. Resulted in {Entities.Count} records. \nDetails= {String.Join("\n", Entities.Select(e => e.Record.SerialiseToString()))}"
                );
            return Entities;
        }
        /// <summary>
        /// Mirrors the load balancer drill-down: the gateway first, then its NetScaler connection
        /// when Connection is non-null.
        /// </summary>
        private IEnumerable<EntityRecordData> GetGatewayDrilldownData(DrilldownParams p)
        {
            _log.Debug(
                $"Enter to {GetCallerName()} with params= {p}"
                );
            var Entities = new List<EntityRecordData>();
            if (!(p.SourceRecord is paGatewayRecord Gateway)) return Entities;
            // The gateway schema is looked up by the literal key "Gateways" rather than a
            // constant.
            DrillDownSchemas.Schemas.TryGetValue("Gateways", out var columns);
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.gateways, eRelationType.single,
                Gateway.SelectSpecificFields(columns), null
                );
            DrillDownSchemas.Schemas.TryGetValue(Conts_NetScalers, out columns);
            if (Gateway.Connection != null)
                AddEntity(Entities, CUEntityTypes.cuEntityTypes.netScalers, eRelationType.single,
                    Gateway.Connection.SelectSpecificFields(columns), null
                    );
            _log.Debug(
                $"{GetCallerName()} compelted. Resulted in {Entities.Count} records. \nDetails= {String.Join("\n", Entities.Select(e => e.Record.SerialiseToString()))}"
                );
            return Entities;
        }
        #endregion
        #region Azure Virtual Desktop
        /// <summary>
        /// Needs the records db because the resource group is resolved by GUID rather than held on
        /// the record.
        /// </summary>
        private IEnumerable<EntityRecordData> GetAvdWorkspaceDrilldownData(IRecordsDB db, DrilldownParams p)
        {
            _log.Debug(
                $"Enter to {GetCallerName()} with params= {p}"
                );
            var Entities = new List<EntityRecordData>();
            if (!(p.SourceRecord is paAvdWorkspace avdWorkspace)) return Entities;
            // Resource group entities are appended before the workspace, so they come first in the
            // returned list; when no group is found the list holds exactly six entries, the
            // workspace plus five counts.
            var resourceGroup =
                AzureRecordLookup.GetResourceGroup(db, avdWorkspace.ResourceGroupGuid);
            if (resourceGroup != null) AddAzureResourceGroupEntities(resourceGroup, Entities);
            // The schema key here is p.Table, so the columns chosen depend on the table name the
            // caller passes, not on a fixed constant.
            DrillDownSchemas.Schemas.TryGetValue(p.Table, out var columns);
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdWorkspaces, eRelationType.single,
                avdWorkspace.SelectSpecificFields(columns), null
                );
            // The five aggregated entries that follow each read one count field from the workspace
            // record itself; no db query is made for them.
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdApplicationGroups,
                eRelationType.aggregated,
                avdWorkspace.SelectSpecificField("AvdApplicationGroupCount", ValueKey), null
                );
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdRemoteApps, eRelationType.aggregated,
                avdWorkspace.SelectSpecificField("AvdRemoteAppCount", ValueKey), null
                );
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdHostPools, eRelationType.aggregated,
                avdWorkspace.SelectSpecificField("AvdHostPoolCount", ValueKey), null
                );
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdMachines, eRelationType.aggregated,
                avdWorkspace.SelectSpecificField("AvdMachines", ValueKey), null
                );
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdUserSessions, eRelationType.aggregated,
                avdWorkspace.SelectSpecificField("AvdUserSessionCount", ValueKey), null
                );
            _log.Debug(
                $"{GetCallerName()} compelted. Resulted in {Entities.Count} records. \nDetails= {String.Join("\n", Entities.Select(e => e.Record.SerialiseToString()))}"
                );
            return Entities;
        }
        /// <summary>
        /// Order of entries: resource group entities when found, the host pool, its workspace when
        /// found, then four aggregated counts.
        /// </summary>
        private IEnumerable<EntityRecordData> GetAvdHostPoolDrilldownData(IRecordsDB db, DrilldownParams p)
        {
            _log.Debug(
                $"Enter to {GetCallerName()} with params= {p}"
                );
            var Entities = new List<EntityRecordData>();
            if (!(p.SourceRecord is paAvdHostPoolRecord avdHostPool)) return Entities;
            var resourceGroup =
                AzureRecordLookup.GetResourceGroup(db, avdHostPool.ResourceGroupGuid);
            if (resourceGroup != null) AddAzureResourceGroupEntities(resourceGroup, Entities);
            DrillDownSchemas.Schemas.TryGetValue(p.Table, out var columns);
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdHostPools, eRelationType.single,
                avdHostPool.SelectSpecificFields(columns), null
                );
            // The workspace is resolved by the host pool's WorkspaceGuid; a null result simply
            // omits the workspace entity.
            var avdWorkspace =
                AzureRecordLookup.GetAvdWorkspace(db, avdHostPool.WorkspaceGuid);
            if (avdWorkspace != null)
            {
                // columns is switched to the workspace schema only inside this branch, and it is
                // not used again afterwards, so the later aggregated fields are unaffected.
                DrillDownSchemas.Schemas.TryGetValue("AvdWorkspaces", out columns);
                AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdWorkspaces, eRelationType.single,
                    avdWorkspace.SelectSpecificFields(columns), null
                    );
            }
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdMachines, eRelationType.aggregated,
                avdHostPool.SelectSpecificField("AvdMachines", ValueKey), null
                );
            // The host pool reads its counts from the field names AvdUserSessions and
            // AvdRemoteAppsCount, which differ from the names the workspace drill-down reads.
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdUserSessions, eRelationType.aggregated,
                avdHostPool.SelectSpecificField("AvdUserSessions", ValueKey), null
                );
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdApplicationGroups,
                eRelationType.aggregated,
                avdHostPool.SelectSpecificField("AvdApplicationGroupCount", ValueKey), null
                );
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdRemoteApps, eRelationType.aggregated,
                avdHostPool.SelectSpecificField("AvdRemoteAppsCount", ValueKey), null
                );
            _log.Debug(
                $"{GetCallerName()} compelted. Resulted in {Entities.Count} records. \nDetails= {String.Join("\n", Entities.Select(e => e.Record.SerialiseToString()))}"
                );
            return Entities;
        }
        /// <summary>
        /// Unlike the other two Azure Virtual Desktop drill-downs, the application group appends
        /// itself before its resource group entities, so it is the first entry in the list.
        /// </summary>
        private IEnumerable<EntityRecordData> GetAvdApplicationGroupDrilldownData(IRecordsDB db, DrilldownParams p)
        {
            _log.Debug(
                $"Enter to {GetCallerName()} with params= {p}"
                );
            var Entities = new List<EntityRecordData>();
            if (!(p.SourceRecord is paAvdApplicationGroup avdAppGroup)) return Entities;
            DrillDownSchemas.Schemas.TryGetValue(p.Table, out var columns);
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdApplicationGroups, eRelationType.single,
                avdAppGroup.SelectSpecificFields(columns), null
                );
            var resourceGroup =
                AzureRecordLookup.GetResourceGroup(db, avdAppGroup.ResourceGroupGuid);
            if (resourceGroup != null) AddAzureResourceGroupEntities(resourceGroup, Entities);
            var avdWorkspace =
                AzureRecordLookup.GetAvdWorkspace(db, avdAppGroup.WorkspaceGuid);
            // hostPool is declared outside the workspace branch because the host pool lookup below
            // runs whether or not a workspace was found.
            paAvdHostPoolRecord hostPool;
            if (avdWorkspace != null)
            {
                DrillDownSchemas.Schemas.TryGetValue("AvdWorkspaces", out columns);
                AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdWorkspaces, eRelationType.single,
                    avdWorkspace.SelectSpecificFields(columns), null
                    );
            }
            // The host pool comes from the application group's own HostPoolGuid, independent of
            // the workspace; each missing lookup just drops that one entity.
            hostPool = AzureRecordLookup.GetAvdHostPool(db, avdAppGroup.HostPoolGuid);
            if (hostPool != null)
            {
                DrillDownSchemas.Schemas.TryGetValue("AvdHostPools", out columns);
                AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdHostPools, eRelationType.single,
                    hostPool.SelectSpecificFields(columns), null
                    );
            }
            // Only the remote app count is aggregated here, read from the AvdRemoteApps field; for
            // example, with all three lookups empty, the list holds two entries: the group and
            // this count.
            AddEntity(Entities, CUEntityTypes.cuEntityTypes.avdRemoteApps, eRelationType.aggregated,
                avdAppGroup.SelectSpecificField("AvdRemoteApps", ValueKey), null
                );
            _log.Debug(
                $"{GetCallerName()} compelted. Resulted in {Entities.Count} records. \nDetails= {String.Join("\n", Entities.Select(e => e.Record.SerialiseToString()))}"
                );
            return Entities;
        }
        #endregion
    }
}
