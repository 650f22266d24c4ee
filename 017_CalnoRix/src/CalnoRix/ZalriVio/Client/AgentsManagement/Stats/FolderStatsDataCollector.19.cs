/*
 * Turns statistics records into folder update records. Pipeline updates are merged into the stats
 * first. When volatile folders are to be completed, the folder dictionary is filled from a
 * repository tree, and that dictionary is changed in place. Stats then either become one root
 * record for a target folder, or are left-joined to folders, expanded to parent folders and
 * grouped by ID. The overload taking a flat folder list builds a case-insensitive dictionary and,
 * when reducing, groups and joins stats first, handing its missing-record list to the later tree
 * step.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Enums;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Enums;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Common.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class FolderStatsDataCollector
    {
        /// <summary>
        /// Does nothing when tree is null; otherwise adds tree-built folder records to the
        /// dictionary.
        /// </summary>
        private void PopulateFolderDictionary(IRepositoryTree tree, IReadOnlyCollection<ZalriVioRecordData> wsUsers, Dictionary<string, paFolderRecord> allFoldersDic, bool includingSelf = true)
        {
            if (tree != null)
            {
                var folders = CreateFolderRecords(wsUsers, tree, includingSelf);
                foreach (var folder in folders)
                {
                    // The indexer is used instead of Add, so a record whose ID is already present
                    // overwrites it rather than throwing.
                    allFoldersDic[folder.ID] = folder;
                }
            }
        }

        /// <summary>
        /// Builds a single update for targetFolderId; when requested, records the context reports
        /// as unknown seed the dictionary from the tree, excluding the tree's own root.
        /// </summary>
        public ZalriVioRecordData CreateFolderUpdatesFromStatsToSingleFolder(IReadOnlyCollection<ZalriVioRecordData> stats, Dictionary<string, paFolderRecord> allFolders, string targetFolderId, bool completeVolatileFolders = false, IRepositoryTree tree = null, FolderUpdateBridge pipelineUpdates = null)
        {
            var context = new FolderUpdateContext { FolderRecords = allFolders };
            MergePipelineUpdates(stats, pipelineUpdates);
            // The Where is deferred: it runs after MergePipelineUpdates, and only when
            // completeVolatileFolders forces it with ToList.
            var unknownStats = stats.Where(context.IsUnknownRecord);
            if (completeVolatileFolders)
            {
                PopulateFolderDictionary(tree, unknownStats.ToList(), context.FolderRecords, false);
            }

            // The root record is built from all stats, not only the unknown ones.
            var newStats = BuildRootFolderRecord(stats, tree, context.FolderRecords, targetFolderId);

            return CreateFolderUpdate(newStats);
        }

        public IEnumerable<ZalriVioRecordData> CreateFolderUpdatesFromStats(IReadOnlyCollection<ZalriVioRecordData> stats, Dictionary<string, paFolderRecord> allFolders, IReadOnlyCollection<ZalriVioRecordData> missingFolders, bool completeVolatileFolders = false, IRepositoryTree tree = null, FolderUpdateBridge pipelineUpdates = null)
        {
            MergePipelineUpdates(stats, pipelineUpdates);
            if (completeVolatileFolders)
            {
                PopulateFolderDictionary(tree, missingFolders, allFolders);
            }

            // MergeStatsIntoFolders returns a list, so merging happens now, but CreateFolderUpdate
            // runs lazily as the result is enumerated.
            return MergeStatsIntoFolders(stats, allFolders)
                .Select(CreateFolderUpdate);
        }

        public IEnumerable<ZalriVioRecordData> CreateFolderUpdatesFromStats(IReadOnlyCollection<ZalriVioRecordData> stats, bool reduce, List<paFolderRecord> flatFolders, bool completeVolatileFolders = false, IRepositoryTree tree = null, FolderUpdateBridge pipelineUpdates = null)
        {
            // ToDictionary throws if two folders share an ID differing only in letter case.
            var allFolders = flatFolders.ToDictionary(_ => _.ID, _ => _, StringComparer.OrdinalIgnoreCase);
            var missingFolders = new List<ZalriVioRecordData>();
            if (reduce)
            {
                // ToList runs the join now, so missingFolders is filled before it reaches
                // PopulateFolderDictionary through the call below.
                stats = JoinStatsWithFolders(stats, allFolders, missingFolders).ToList();
            }

            return CreateFolderUpdatesFromStats(stats, allFolders, missingFolders, completeVolatileFolders, tree, pipelineUpdates);
        }

        private IEnumerable<ZalriVioRecordData> JoinStatsWithFolders(IEnumerable<ZalriVioRecordData> agentStats, Dictionary<string, paFolderRecord> allFolders, List<ZalriVioRecordData> missingFolders)
        {
            var builder = new FolderRecordBuilder { Collector = this, Records = missingFolders };
            // Stats are grouped by ID text, each group is reduced to one record, and the result is
            // joined with the folder dictionary.
            return agentStats.GroupBy(DelegateCache.Instance.GetRecordDataIdText)
                .ToDictionary(DelegateCache.Instance.GetRecordIdGroupKey, builder.ReduceGroup, StringComparer.OrdinalIgnoreCase)
                .Join(allFolders, builder.BuildFolderRecord)
                .Values;
        }

        /// <summary>
        /// Entries without an aggregation key are dropped; for a repeated key only the first record
        /// is kept.
        /// </summary>
        private Dictionary<string, ZalriVioRecordData> BuildStatsLookup(List<ZalriVioRecordData> agentStates)
        {
            var tuples = agentStates.Select(DelegateCache.Instance.CreateAggregationKeyTuple);
            var states = tuples.Where(DelegateCache.Instance.HasAggregationKey)
                               .GroupBy(DelegateCache.Instance.GetAggregationKey)
                               .ToDictionary(DelegateCache.Instance.GetAggregationGroupKey, DelegateCache.Instance.GetFirstGroupRecord);

            return states;
        }

        private IEnumerable<ZalriVioRecordData> MergeStatsIntoFolders(IEnumerable<ZalriVioRecordData> agentStats, Dictionary<string, paFolderRecord> allFolders)
        {
            var context = new LeftJoinContext { Collector = this };
            var statsList = agentStats.ToList();
            // ToDictionary throws on duplicate record identities ignoring case; the left join
            // keeps stats that have no matching folder.
            var joined = statsList.ToDictionary(DelegateCache.Instance.GetRecordDataIdentity, StringComparer.OrdinalIgnoreCase)
                .LeftJoin(allFolders)
                .Values;
            // ExpandToParents is deferred, so this lookup only has to be set before
            // ExtractMatchedStats enumerates the expansion.
            context.RecordsById = BuildStatsLookup(statsList);
            var expanded = joined.SelectMany(context.ExpandToParents);

            // ToList evaluates the whole chain here, while the context's lookup is set.
            return ExtractMatchedStats(expanded)
                .GroupBy(DelegateCache.Instance.GetRecordDataIdValue)
                .Select(context.BuildGroupRecordWithId)
                .ToList();
        }

        /// <summary>
        /// Entries with a parent folder pass through; root entries are split by HasRecord and each
        /// side is merged into one record.
        /// </summary>
        private IEnumerable<ZalriVioRecordData> ExtractMatchedStats(IEnumerable<Tuple<ZalriVioRecordData, paFolderRecord>> entries)
        {
            var context = new FolderIdRecordBuilder { Collector = this };
            var rootEntries = entries.Where(DelegateCache.Instance.IsRootFolderEntry);
            var result = entries.Where(DelegateCache.Instance.HasParentFolderEntry)
                                .Select(DelegateCache.Instance.GetTupleRecordData)
                                .ToList();
            // Null when there are no root entries; the ID is taken from the first root entry's
            // folder.
            context.FolderId = rootEntries.FirstOrDefault()?.Item2?.ID;

            var byHasRecord = rootEntries.GroupBy(context.HasRecord, DelegateCache.Instance.GetTupleRecordDataValue)
                                         .ToDictionary(DelegateCache.Instance.GetBoolGroupKey, context.BuildIdRecord);
            var withRecord = byHasRecord.GetValueOrDefault(true, null);
            var withoutRecord = byHasRecord.GetValueOrDefault(false, null);

            // When both records exist, property names from withRecord that are not in the
            // aggregate are removed from withoutRecord, so those names stay only in withRecord.
            if (withRecord != null && withoutRecord != null)
            {
                foreach (var item in withRecord.Properties.Select(DelegateCache.Instance.GetPropertyUpdateName2).Where(context.NotInAggregate).ToArray())
                {
                    withoutRecord.Properties.RemovePropertyUpdate(item);
                }
            }

            if (withRecord != null)
            {
                result.Add(withRecord);
            }

            if (withoutRecord != null)
            {
                result.Add(withoutRecord);
            }

            return result;
        }
    }
}
