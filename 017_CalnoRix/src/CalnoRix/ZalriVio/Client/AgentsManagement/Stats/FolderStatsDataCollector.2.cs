/*
 * Builds per-folder statistics records from the records database: Citrix site records, virtual and
 * FSLogix disk counts, and machine, session, user and logical-disk stats grouped by several folder
 * path properties. AssignFolderIds swaps path-based record IDs for generated GUIDs kept in
 * RecordIdMap, so a path keeps the same ID across calls while paths that disappear are dropped.
 * BuildFolderRecord, FillFolderProperties and AddFolderRecord shape one folder update: missing
 * descriptor fields become null, counter stats get their aggregation method, counters from a
 * source record are copied in, and folder metadata is attached. UpdateOrRemoveRecord deletes a
 * record whose parent folder is missing or a stub, and otherwise clears its stat counters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;


namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
public partial class FolderStatsDataCollector
{

    public IEnumerable<ZalriVioRecordData> GetCitrixStats()
    {
        // The null-conditional makes the result null, not empty, when the query returns null; the
        // filter and projection run lazily on enumeration.
        return this.recordsDB.QueryTable<paXDSiteConnection>("Folders")?.Where(IsXDSiteTypeFour).Select(this.GetXenDesktopSiteData);
    }

    private void AssignFolderIds(List<ZalriVioRecordData> foldersRecordsData)
    {
        // Record IDs here are still folder paths, matched without regard to case.
        var foldersData = foldersRecordsData.Select(x => x.RecordId).ToHashSet(StringComparer.OrdinalIgnoreCase);

        // Keys are copied to a list first, because removing from the map while enumerating its
        // live key collection would throw.
        foreach (var folderRecordID in this.RecordIdMap.Keys.ToList())
        {
            if (!foldersData.Contains(folderRecordID))
            {
                this.RecordIdMap.Remove(folderRecordID);
            }
        }

        foreach (var folderRecordData in foldersRecordsData)
        {
            // An existing mapping is reused so a folder path keeps its GUID between runs; only
            // unseen paths get a new one.
            if (!this.RecordIdMap.TryGetValue(folderRecordData.RecordId, out var g))
            {
                g = Guid.NewGuid().ToString();
                this.RecordIdMap[folderRecordData.RecordId] = g;
            }
            // Path must be saved before RecordId is overwritten with the GUID below; FolderExist
            // starts false, and FillFolderProperties sets it true for folders that are found.
            folderRecordData.AddOrUpdateProperty("Path", folderRecordData.RecordId);
            folderRecordData.AddOrUpdateProperty("FolderExist", false);
            folderRecordData.RecordId = g;
        }
    }

    private ZalriVioRecordData BuildFolderRecord(ZalriVioRecordData folderUpdate,
        Dictionary<string, ZalriVioRecordData> dictionary)
    {
        // Every field descriptor ends up present on the update, with null for any the update
        // lacked.
        foreach (var field in this.FieldDescriptors.Where(x => !folderUpdate.HasProperty(x.Name)))
        {
            folderUpdate.AddOrUpdateProperty(field.Name, null);
        }

        // The method code is looked up by property name and narrowed to a byte for the counter.
        foreach (var property in folderUpdate.Properties.Where(x => x.Value is CounterStat))
        {
            if (property.Value is CounterStat cs)
                cs.AggMethod = (byte)this.aggMap.ReduceByKeyMethods[property.PropertyName];
        }

        if (dictionary.TryGetValue(folderUpdate.RecordId, out var sourceProperties))
        {
            // Counters from the matching source record replace same-named properties on the
            // update; non-counter properties are left alone.
            sourceProperties.Properties.Where(x => x.Value is CounterStat).ForEach(p => folderUpdate.AddOrUpdateProperty(p.PropertyName, p.Value));
        }

        return folderUpdate;
    }

    private void UpdateOrRemoveRecord(DBTransaction transaction, paRecord folder, Dictionary<string, paFolderRecord> folders)
    {
        var parentFolderPath = folder.GetPropertyValue("Path") as string;
        // The record is removed when its Path is absent or not a string, when no folder has that
        // path, or when that folder is a volatile stub record.
        if (parentFolderPath is null || !folders.TryGetValue(parentFolderPath, out var parentFolder) || parentFolder is IVolatileFolder { IsStubRecord: true })
        {
            transaction.RemoveRecord(folder.EntityName, folder.ID, false);
            return;
        }

        var updateData = folder.CreateRecordData();
        // A surviving record is kept but each stat counter is reset to null.
        this.aggMap.GetStatCounters().ForEach(key => updateData.AddOrUpdateProperty(key, null));
        transaction.Update(updateData);
    }

    private static ZalriVioRecordData FillFolderProperties(ZalriVioRecordData folderUpdate,
        paFolderRecord folder)
    {
        // With a null folder the update comes back unchanged.
        if (folder != null)
        {
            folderUpdate.RecordId = folder.ID;
            folderUpdate.AddOrUpdateProperty("FolderType", folder.GetPropertyValue("FolderType"));
            folderUpdate.AddOrUpdateProperty("Path", folder.Path);
            folderUpdate.AddOrUpdateProperty("FolderExist", true);

            // Only volatile folders carry a name, kind and parent GUID to copy.
            if (folder is IVolatileFolder volatileFolder)
            {
                folderUpdate.AddOrUpdateProperty("Name", volatileFolder.sName);
                folderUpdate.AddOrUpdateProperty("FolderKind", volatileFolder.GetFolderKind());
                folderUpdate.AddOrUpdateProperty("vParent", volatileFolder.GetParentGuid());
            }
        }

        return folderUpdate;
    }

    private static ZalriVioRecordData AddFolderRecord(ZalriVioRecordData folderUpdate,
        paFolderRecord? folder, List<ZalriVioRecordData>? foldersUpdates)
    {
        if (folder != null)
        {
            folderUpdate = FillFolderProperties(folderUpdate, folder);
        }
        else
        {
            // When no folder is given the update is queued instead, so the caller must pass a
            // non-null list in that case.
            foldersUpdates.Add(folderUpdate);
        }

        return folderUpdate;
    }

    public IEnumerable<ZalriVioRecordData> GatherDisksCountPerFolder()
    {
        // One dictionary is shared by both counts so a folder holding both kinds of disk gets a
        // single record with both properties.
        var foldersChunk = new ConcurrentDictionary<string, ZalriVioRecordData>();

        this.AddDiskCount(foldersChunk, "vDisks", "VirtualDisksCount");
        this.AddDiskCount(foldersChunk, "FsLogixDisks", "FSLogixDisksCount");

        return foldersChunk.Values;
    }

    private void AddDiskCount(ConcurrentDictionary<string, ZalriVioRecordData> foldersChunk,
        string tableName, string propertyName)
    {
        var disksCountPerFolder = this.CountRecordsByKey(this.recordsDB.Query(tableName)).ForEach(
            c =>
            {
                // The folder key becomes the RecordId of a newly created record, so the lookup by
                // RecordId below finds the same entry.
                var folderUpdate = foldersChunk.AtomicGetAndAddOrUpdate(c.Key, key => new ZalriVioRecordData()
                {
                    RecordId = key
                }, value => value);

                foldersChunk[folderUpdate.RecordId].AddOrUpdateProperty(propertyName, c.Value);
            });
    }

    private Dictionary<string, int> CountRecordsByKey(IEnumerable<paRecord> records)
    {
        // Records are folded into one dictionary that starts empty; each record is handled by
        // CountFolderSegments.
        return records.Aggregate(new Dictionary<string, int>(), CountFolderSegments);
    }

    public IEnumerable<ZalriVioRecordData> GatherOSStats()
    {
        // Materialized once because machines is enumerated by seven separate groupings below.
        var machines = this.recordsDB.QueryTable<paMachineRecord>("Computers").ToList();

        var sessions = this.recordsDB.Query("Sessions");

        var disks = this.recordsDB.QueryTable<paLogicalDiskRecord>("LogicalDisks");

        // Only sessions passing HasUserAccount2 are kept, grouped by folder, and each group
        // becomes one stats record.
        var appSessions = this.recordsDB.Query("SessionsView").Where(HasUserAccount2).GroupBy(GetRecordFolder);

        var appsStats = appSessions.MapToStats(this.BuildUserSessionStats);
        var foldersStats = machines.GroupBy(GetMachineFolderPath).MapToStatsAndReduce(this.BuildMachineStats, this.aggMap.Map);
        var foldersStatsFromHFolderPath = this.GroupRecordsByKey(machines, "hFolderPath").MapToStatsAndReduce(this.BuildMachineStats, this.aggMap.Map);
        var foldersStatsFromXDVDAPath = this.GroupRecordsByKey(machines, "xdVDAFolderPath").MapToStatsAndReduce(this.BuildMachineStats, this.aggMap.Map);


        var foldersStatsFromXDBrokerPath = this.GroupRecordsByKey(machines, "xdBrokerFolderPath").MapToStatsAndReduce(this.BuildMachineStats, this.aggMap.Map);


        var foldersStatsFromAzureParentFolderPath = this.GroupRecordsByKey(machines, "AzureParentFolderPath").MapToStatsAndReduce(this.BuildMachineStats, this.aggMap.Map);
        // MachineGroups must be set before SelectKey runs over the disks below; the same grouping
        // also yields the LDCPath machine stats.
        var diskKeySelector = new LogicalDiskGroupKeySelector();
        diskKeySelector.MachineGroups = this.GroupRecordsByKey(machines, "LDCPath");
        var foldersStatsFromLDCPath = diskKeySelector.MachineGroups.MapToStatsAndReduce(this.BuildMachineStats, this.aggMap.Map);

        var sessionAppStats = sessions.GroupBy(GetPathOfRecord).MapToStats(this.BuildSessionStatsRecord);


        // Only machines that pass IsMachineReady contribute to the per-folder agent source
        // records.
        var usersStats = machines.Where(IsMachineReady).GroupBy(GetMachineFolder).Select(CreateAgentSourcesRecord);

        var logicalDisksStatsByLocation = disks.GroupBy(GetDiskFolderPath).MapToStats(this.BuildLogicalDiskStats);

        // Each disk is keyed through the selector, disks without a path are dropped, and the rest
        // are grouped by that path.
        var logicalDisksStatsByCLuserHash = disks.Select(diskKeySelector.SelectKey).Where(HasDiskPath).GroupBy(GetDiskPath, GetLogicalDisk).MapToStats(this.BuildLogicalDiskStats);

        // Union chains the eleven sequences lazily and skips items already yielded under the
        // record type's default equality.
        return foldersStats
                .Union(appsStats)
                .Union(sessionAppStats)
                .Union(foldersStatsFromHFolderPath)
                .Union(foldersStatsFromXDVDAPath)
                .Union(foldersStatsFromXDBrokerPath)
                .Union(foldersStatsFromAzureParentFolderPath)
                .Union(foldersStatsFromLDCPath)
                .Union(usersStats)
                .Union(logicalDisksStatsByLocation)
                .Union(logicalDisksStatsByCLuserHash);
    }
}
}
