/*
 * Builds the drill-down entity lists that describe one source record and its neighbours in the
 * topology view: GPUs, vGPUs, Azure resource groups and connections, and Horizon UAG appliances.
 * Each Get…Entities method takes the source record from DrilldownParams and trims it to the field
 * set that DrillDownSchemas lists for the table, added as a "single" entry. Related objects are
 * added as "aggregated" entries that carry only a count under ValueKey. Counts come from a field
 * already on the record or from a lookup through QueryRecords. AddEntity and CreateRecordData wrap
 * every entry the same way, so each result is a flat list of EntityRecordData.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryHelpers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AuthorizationContext;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.HorizonUag;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Schema.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using global::ZalriVio.ClusterMonitor.Shared.DataStructure;
using global::ZalriVio.Common.Enums;

public partial class TopologyDrillDownProviders
{
    /// <summary>
    /// Returns an empty list when there is no source record. Otherwise the GPU's own fields come
    /// first, but only if the table has a schema, followed by its active vGPU count. The db
    /// argument is not read here.
    /// </summary>
    private IEnumerable<EntityRecordData> GetGpuEntities(IRecordsDB db, DrilldownParams query)
    {
        var list = new List<EntityRecordData>();

        if (query.SourceRecord is null)
            return list;

        paRecord src = query.SourceRecord;

        if (DrillDownSchemas.Schemas.TryGetValue(query.Table, out var schemaFields))
        {
            var data = src.SelectSpecificFields(schemaFields);
            AddEntity(list, CUEntityTypes.cuEntityTypes.gpus, eRelationType.single, data);
        }

        // This entry is added even when the table has no schema, so a GPU drill-down always
        // carries its vGPU count.
        AddEntity(list, CUEntityTypes.cuEntityTypes.vgpus, eRelationType.aggregated, src.SelectSpecificField("GpuActiveVgpus", ValueKey));

        return list;
    }

    private IEnumerable<EntityRecordData> GetVgpuEntities(IRecordsDB db, DrilldownParams query)
    {
        var list = new List<EntityRecordData>();
        if (query.SourceRecord is null) return list;

        var src = query.SourceRecord;

        if (DrillDownSchemas.Schemas.TryGetValue(query.Table, out var schemaFields))
        {
            var data = src.SelectSpecificFields(schemaFields);
            AddEntity(list, CUEntityTypes.cuEntityTypes.vgpus, eRelationType.single, data);
        }

        // SelectSpecificField only gates this branch; the GPU id itself is read from the raw
        // Properties entry, and a null or empty value skips the lookup.
        if (src.SelectSpecificField("VgpuGpuId", ValueKey) is not null)
        {
            string gpuId = null;
            if (src.Properties is not null)
            {
                if (src.Properties.TryGetValue("VgpuGpuId", out var prop))
                    gpuId = prop?.Value?.ToString();
            }

            if (!string.IsNullOrEmpty(gpuId))
            {
                // The parent GPU is found by matching its object GUID against the vGPU's
                // VgpuGpuId.
                var gpus = QueryRecords(db, new RecordQuery()
                {
                    Table = "GPUs",
                    Predicate = ClusterDataProvider.CreateFilter(ObjectGuidKey, gpuId)
                });
                // QueryRecords returns null when the database gives no result, so both null and an
                // empty sequence leave the GPU entry out.
                if (gpus is not null && gpus.Any())
                {
                    // The entry holds the number of matching GPU records, e.g. one match gives an
                    // Int32 value of 1, rather than the GPU's fields.
                    AddEntity(list, CUEntityTypes.cuEntityTypes.gpus, eRelationType.aggregated, CreateRecordData(ValueKey, gpus.Count()));
                }

            }
        }
        return list;
    }

    /// <summary>
    /// The resource-group entry is added for any paRecord source. The connection and count entries
    /// follow only when the source is a paAzureResourceGroup.
    /// </summary>
    private IEnumerable<EntityRecordData> GetAzureEntities(DrilldownParams query)
    {
        var list = new List<EntityRecordData>();
        var src = query.SourceRecord as paRecord;

        if (src is null)
            return list;

        bool hasResourceFields = DrillDownSchemas.Schemas.TryGetValue(query.Table, out var resourceFields);
        AddEntity(list, CUEntityTypes.cuEntityTypes.azResourceGroup, eRelationType.single,
            src.SelectSpecificFields(resourceFields));

        var rg = src as paAzureResourceGroup;
        if (rg is not null)
        {
            // The parent connection is trimmed with the same field list as the queried table, not
            // with a connection-specific schema.
            if (rg.Parent is paAzureConnection connection)
            {
                AddEntity(list, CUEntityTypes.cuEntityTypes.azConnection, eRelationType.single,
                    connection.SelectSpecificFields(resourceFields));
            }

            AddEntity(list, CUEntityTypes.cuEntityTypes.avdWorkspaces, eRelationType.aggregated,
                rg.SelectSpecificField("AvdWorkspaceCount", ValueKey));
            AddEntity(list, CUEntityTypes.cuEntityTypes.avdApplicationGroups, eRelationType.aggregated,
                rg.SelectSpecificField("AvdApplicationGroupCount", ValueKey));
            AddEntity(list, CUEntityTypes.cuEntityTypes.avdHostPools, eRelationType.aggregated,
                rg.SelectSpecificField("AvdHostPoolCount", ValueKey));
            AddEntity(list, CUEntityTypes.cuEntityTypes.avdRemoteApps, eRelationType.aggregated,
                rg.SelectSpecificField("AvdRemoteAppCount", ValueKey));
            AddEntity(list, CUEntityTypes.cuEntityTypes.avdUserSessions, eRelationType.aggregated,
                rg.SelectSpecificField("AvdUserSessionCount", ValueKey));
            AddEntity(list, CUEntityTypes.cuEntityTypes.avdMachines, eRelationType.aggregated,
                rg.SelectSpecificField("AvdMachines", ValueKey));
            // This reads from src, which is the same object as rg inside this branch.
            AddEntity(list, CUEntityTypes.cuEntityTypes.azMachines, eRelationType.aggregated,
                src.SelectSpecificField("AzureMachines", ValueKey));
        }
        return list;
    }

    /// <summary>
    /// Treats the source as a connection-level overview: one single entry for the record itself,
    /// then a count for each Azure and AVD object type, read from fields on that same record.
    /// </summary>
    private IEnumerable<EntityRecordData> GetAzureOverviewEntities(DrilldownParams query)
    {
        var list = new List<EntityRecordData>();
        var src = query.SourceRecord;

        if (src is null)
            return list;

        bool hasResourceFields = DrillDownSchemas.Schemas.TryGetValue(query.Table, out var resourceFields);

        AddEntity(list, CUEntityTypes.cuEntityTypes.azConnection, eRelationType.single,
            src.SelectSpecificFields(resourceFields));
        AddEntity(list, CUEntityTypes.cuEntityTypes.azResourceGroup, eRelationType.aggregated,
            src.SelectSpecificField("AzureResourceGroups", ValueKey));
        AddEntity(list, CUEntityTypes.cuEntityTypes.azMachines, eRelationType.aggregated,
            src.SelectSpecificField("AzureMachines", ValueKey));
        AddEntity(list, CUEntityTypes.cuEntityTypes.avdWorkspaces, eRelationType.aggregated,
            src.SelectSpecificField("AvdWorkspaceCount", ValueKey));
        AddEntity(list, CUEntityTypes.cuEntityTypes.avdApplicationGroups, eRelationType.aggregated,
            src.SelectSpecificField("AvdApplicationGroupCount", ValueKey));
        AddEntity(list, CUEntityTypes.cuEntityTypes.avdHostPools, eRelationType.aggregated,
            src.SelectSpecificField("AvdHostPoolCount", ValueKey));
        AddEntity(list, CUEntityTypes.cuEntityTypes.avdRemoteApps, eRelationType.aggregated,
            src.SelectSpecificField("AvdRemoteAppCount", ValueKey));
        AddEntity(list, CUEntityTypes.cuEntityTypes.avdMachines, eRelationType.aggregated,
            src.SelectSpecificField("AvdMachines", ValueKey));
        AddEntity(list, CUEntityTypes.cuEntityTypes.avdUserSessions, eRelationType.aggregated,
            src.SelectSpecificField("AvdUserSessionCount", ValueKey));

        return list;
    }

    /// <summary>
    /// Builds a UAG's own entry, its Horizon site when one resolves, and a NIC count that is always
    /// added, even as zero.
    /// </summary>
    private IEnumerable<EntityRecordData> GetHorizonUagEntities(IRecordsDB db, DrilldownParams query)
    {
        var list = new List<EntityRecordData>();
        var src = query.SourceRecord as HorizonUagRecord;

        if (src is null)
            return list;

        bool hasResourceFields = DrillDownSchemas.Schemas.TryGetValue(query.Table, out var resourceFields);

        AddEntity(list, CUEntityTypes.cuEntityTypes.uag, eRelationType.single,
            src.SelectSpecificFields(resourceFields));

        paRecord record;

        string uagXdSiteGuid = src.GetPropertyData<string>("XDSiteGuid");

        // Only the first matching folder is used; the ?. yields null when QueryRecords returns
        // null.
        record = QueryRecords(db, new()
        {
            Table = "Folders",
            Predicate = ClusterDataProvider.CreateFilter(ObjectGuidKey, uagXdSiteGuid)
        })?.FirstOrDefault();

        // The site entry is added only for an XenDesktop container whose folder type is Site; any
        // other folder, or no match, adds nothing.
        if (record is not null && record is paXDContainer xdFolder &&
            xdFolder.FolderType == XDFolderTypes.Site)
        {
            // Site fields come from the "Folders" schema because the record came from that table,
            // not from the UAG table.
            bool hasFolderFields = DrillDownSchemas.Schemas.TryGetValue("Folders", out var folderFields);
            AddEntity(list, CUEntityTypes.cuEntityTypes.horizonSites, eRelationType.single,
                xdFolder.SelectSpecificFields(folderFields));
        }

        string uagId = src.GetPropertyData<string>("ID");
        var count = 0;
        if (!String.IsNullOrWhiteSpace(uagId))
        {
            // Counts NIC records whose UagId equals this UAG's ID; a blank ID or a null query
            // result leaves the count at 0.
            count = (QueryRecords(db, new RecordQuery()
            {
                Table = "UAG_NICs",
                Predicate = ClusterDataProvider.CreateFilter("UagId", uagId)
            }))?.Count() ?? 0;
        }
        AddEntity(list, CUEntityTypes.cuEntityTypes.uagNics, eRelationType.aggregated, CreateRecordData(ValueKey, count));

        return list;
    }

    /// <summary>
    /// NoInlining keeps this method in its own stack frame, so frame 1 is always the method that
    /// called it, never that caller's caller.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static string GetCallerName()
    {
        var st = new System.Diagnostics.StackTrace();
        var sf = st.GetFrame(1);

        return sf.GetMethod().Name;
    }

    /// <summary>
    /// Maps a table name to its entity type, falling back to unknown rather than failing for
    /// unmapped names.
    /// </summary>
    private CUEntityTypes.cuEntityTypes GetEntityType(string tableName)
    {
        if (entityTypeByName.TryGetValue(tableName, out var entType))
            return entType;
        return CUEntityTypes.cuEntityTypes.unknown;
    }

    /// <summary>
    /// Only Table and Predicate are used to build the resource descriptor; a null database result
    /// becomes null, not an empty sequence, so callers must check for null.
    /// </summary>
    private IEnumerable<paRecord> QueryRecords(IRecordsDB db, RecordQuery relationQuery)
    {
        ResourceDescriptor rd = global::FolderTreeSync.QueryResourceResolver.BuildResourceDescriptor(relationQuery.Table, relationQuery.Predicate);
        var dbResult = db.Query(rd);
        if (dbResult is not null)
        {
            // Cast is lazy, so a non-paRecord item in the result throws only when the sequence is
            // enumerated.
            return dbResult.Cast<paRecord>();
        }

        return default;
    }

    /// <summary>
    /// The schema is looked up by the container's entity name. A Cluster-type folder yields one
    /// datacenters entry. A Host-type folder yields a clusters entry plus, when its parent has a
    /// record, a datacenters entry for the parent. Other folder types and unmapped names add
    /// nothing.
    /// </summary>
    private void AddHyperContainerEntities(paHyperContainter src, List<EntityRecordData> list)
    {
        string name = src.EntityName;
        if (DrillDownSchemas.Schemas.TryGetValue(name, out var fields))
        {
            var data = src.oData.Record.SelectSpecificFields(fields);

            if (src.FolderType == HFolderType.Cluster)
            {
                AddEntity(list, CUEntityTypes.cuEntityTypes.datacenters, eRelationType.single, data);
                return;
            }
            else if (src.FolderType == HFolderType.Host)
            {
                AddEntity(list, CUEntityTypes.cuEntityTypes.clusters, eRelationType.single, data);
                // The parent is trimmed with the child's field list; any missing link in Parent,
                // oData or Record skips the parent entry.
                var parentFilteredFields = src.Parent?.oData?.Record?.SelectSpecificFields(fields);
                if (parentFilteredFields is not null)
                {
                    AddEntity(list, CUEntityTypes.cuEntityTypes.datacenters, eRelationType.single, parentFilteredFields);
                }
            }
        }
    }

    /// <summary>
    /// Builds a one-property record whose PropertyUpdate type is picked from the runtime type of
    /// propValue, so propValue must not be null, since GetType would throw.
    /// </summary>
    private ZalriVioRecordData CreateRecordData(string propName, object propValue, string tableName = null)
    {
        var rec = new ZalriVioRecordData() { Properties = new PropertyUpdateCollection(), TableName = tableName };
        Type propType = propValue.GetType();

        PropertyUpdate prop = PropertyUpdateFactory.Default.GetPropertyUpdateByType(propType);
        prop.PropertyName = propName;
        prop.SetValue(propValue);
        rec.Properties.Add(prop);

        return rec;
    }

    /// <summary>
    /// Same as the single-property overload, but with one property per tuple in input order. No
    /// table name is set, and every Item2 must be non-null.
    /// </summary>
    private ZalriVioRecordData CreateRecordData(IEnumerable<Tuple<string, object>> namesAndValues)
    {
        var rec = new ZalriVioRecordData() { Properties = new PropertyUpdateCollection() };
        foreach (var nameValue in namesAndValues)
        {
            Type propType = nameValue.Item2.GetType();

            PropertyUpdate prop = PropertyUpdateFactory.Default.GetPropertyUpdateByType(propType);
            prop.PropertyName = nameValue.Item1;
            prop.SetValue(nameValue.Item2);
            rec.Properties.Add(prop);
        }

        return rec;
    }

    /// <summary>
    /// Every entry is stamped with the local node's ID when hasLocalNode is set, otherwise with the
    /// default ID.
    /// </summary>
    private void AddEntity(List<EntityRecordData> list, CUEntityTypes.cuEntityTypes entType, eRelationType relationType, ZalriVioRecordData data, Dictionary<string, string> info = null)
    {
        var recordData = new EntityRecordData()
        {
            EntityType = entType,
            RelationType = relationType,
            Record = data,
            Info = info,
            NodeId = hasLocalNode ? monitorCluster.LocalNode.ID : default
        };
        list.Add(recordData);
    }

    #region Filtering
    /// <summary>
    /// totalCount is set by the cached lookup, before the per-user filter runs, so it reflects that
    /// call rather than the number of records returned.
    /// </summary>
    private IEnumerable<paRecord> GetFilteredRecords(IRecordsDB db, ResourceDescriptor rd, QueryParams query, out int totalCount)
    {
        var filteredResults = UpnFilter.GetCachedRecords(db, rd, query.Schema, out totalCount);
        return UpnFilter.GetFilteredRecordsByUser(filteredResults, query.UserContext);
    }
    #endregion

    #region nested_types

    /// <summary>
    /// Query description passed to QueryRecords; only Table and Predicate are read there.
    /// </summary>
    private class RecordQuery
    {
        public string Schema { get; set; }
        public string Table { get; set; }
        public PrincipleContext UserContext { get; set; }
        public QueryPredicate Predicate { get; set; }
    }
    #endregion
}
