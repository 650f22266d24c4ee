/*
 * Builds the aggregated stats of one focused folder from the leaf-folder cache. Both public paths
 * resolve the folder in the repository tree, ask the allowed-folder provider which folders under
 * it the user may see, and fetch those from the cache. The collector then rolls them up into one
 * record for the focused folder. GetPartialFolderCounters turns default counter updates into plain
 * property values. GetPartialFolderRecordData merges the rollup with the folder's own non-perf
 * values in a live-updater context and returns only the requested fields. The single-argument
 * constructor sets only the cache, so the Get methods need the full constructor.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using FolderTreeSync;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.CustomFolderStats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class PartialFolderStatsCreator : IPartialFolderStatsCreator
    {
        private ILeafFoldersStatsCache _statsCache;
        private readonly IAllowedFolderPathProvider _allowedFoldersProvider;
        private readonly IRepositoryTree _repositoryTree;
        private FolderStatsDataCollector _statsCollector;
        private static readonly ILog _logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.AgentsManagement.Stats");

        public PartialFolderStatsCreator(MonitorCluster cluster, ILeafFoldersStatsCache statsCache,
            IRepositoryTree repositoryTree, IAllowedFolderPathProvider allowedFoldersProvider)
        {
            // A null cache is replaced by an empty one, so every lookup returns null until Update
            // fills it.
            _statsCache = statsCache ?? new LeafFolderStatsCache();
            _allowedFoldersProvider = allowedFoldersProvider ?? throw new ArgumentNullException(nameof(allowedFoldersProvider));
            _repositoryTree = repositoryTree ?? throw new ArgumentNullException(nameof(repositoryTree));
            _statsCollector = new FolderStatsDataCollector(cluster.DBCatalog["Main"],
                cluster.DBCatalog["Local Aggregation"]);
        }

        public PartialFolderStatsCreator(ILeafFoldersStatsCache statsCache)
        {
            _statsCache = statsCache ?? new LeafFolderStatsCache();
        }

        public ZalriVioRecordData GetPartialFolderCounters(PrincipleContext user, string focus)
        {
            var curFolderRecord = _repositoryTree.FindRecordByPath(focus);
            if (curFolderRecord == null)
            {
                throw new FolderPathIsNotFoundException($"The path \"{focus}\", doesn't exist. Probably it was renamed or removed.");
            }

            var recordData = getFolderStatsFromRoot(user, curFolderRecord);

            return use_as_fallback_counters_data(recordData);
        }

        public ZalriVioRecordData GetPartialFolderRecordData(QueryParams query)
        {
            var curFolderRecord = _repositoryTree.FindRecordByPath(query.Focus);
            // The guid lookup is tried only when the path lookup fails and an object id was given.
            if (curFolderRecord == null && query.FocusedObjectId.HasValue)
            {
                curFolderRecord = _repositoryTree.FindRecordByGuid(query.FocusedObjectId.Value);
            }

            if (curFolderRecord == null)
            {
                throw new FolderPathIsNotFoundException($"The path \"{query.Focus}\" and objectId {query.FocusedObjectId}, doesn't exist. Probably it was renamed or removed.");
            }

            var recordData = getFolderStatsFromRoot(query.UserContext, curFolderRecord);

            var context = new AdapterFactoryContextLiveUpdater(curFolderRecord.TreeItemConfiguration, curFolderRecord.Tree, curFolderRecord.RecordCreationParams);
            var countersIdsList = query.Fields.Select(f => f.FieldName).ToList();
            // Keeps only fields whose current value is non-null and not PerfData. Perf counters
            // come from the rollup instead.
            var filterCountersIdsList = countersIdsList.Where(cid => !(curFolderRecord.GetRecordValue(cid) is PerfData) && curFolderRecord.GetRecordValue(cid) != null).ToList();
            var additionalData = curFolderRecord.GetRecordData(filterCountersIdsList, null, false); //this only used as a live Data and therefore we can skip clone. 
            context.UpdateRecordData(additionalData);
            // recordData is null when none of the allowed folders is cached. It is applied after
            // the folder's own values.
            context.UpdateRecordData(recordData);

            context.EvaluateCountersLoad(countersIdsList); 

            // For each PerfData field, updateRecordStats copies the history and severity into the
            // outgoing update.
            return context.SelectSpecificFields(countersIdsList, (update, data) => updateRecordStats(update as PerfDataUpdate, data as PerfData), false);
        }

        public ILeafFoldersStatsCache LeafStatsCache => _statsCache;


        /// <summary>
        /// Aggregates the cached stats of the leaf folders under the focused folder that the user is allowed to see.
        /// </summary>
        private ZalriVioRecordData getFolderStatsFromRoot(PrincipleContext user, paRepositoryRecord focused)
        {
            // get all the allowed folders
            var allowedFolders = _allowedFoldersProvider.GetAllowedFoldersUnderFocus(user, focused.Path);

            // No allowed folders counts as an error, while allowed folders with no cached stats
            // give null.
            if (allowedFolders == null || !allowedFolders.Any())
            {
                throw new FolderPathIsNotFoundException("No allowed folders were found for requested folder= " + focused.Path + ".");
            }

            // If the read lock times out, the list is empty and allCachedFolders is null. The
            // check below returns before the null is used.
            var leafFolders = _statsCache.GetByKeys(allowedFolders, out IEnumerable<paFolderRecord> allCachedFolders);
            if (!leafFolders.Any())
            {
                return null;
            }

            // ToDictionary throws if the cached folder list holds a duplicate ID.
            var dictAllFolders = allCachedFolders.ToDictionary(cf => cf.ID, cf => cf);
            // The focused folder must appear in the folder list from the same cache snapshot, or
            // the request fails.
            if (!dictAllFolders.TryGetValue(focused.ID, out paFolderRecord root))
            {
                throw new FolderPathIsNotFoundException("Couldn't find requested Folder= " + focused.ID + " in tree");
            }

            var updates = _statsCollector.CreateFolderUpdatesFromStatsToSingleFolder(
                leafFolders.ToList(), dictAllFolders, focused.ID, true, _repositoryTree, null);
            return updates;
        }


        private static void updateRecordStats(PerfDataUpdate update, PerfData perfData)
        {
            if (update == null || perfData == null)
            {
                return;
            }

            // With three samples, the first gets the current UTC time and all three are written to
            // the update. With no samples, an empty array is written.
            var history = perfData.HistorySamples.ToList();
            if (history.Count > 0)
            {
                history[0].TimeStamp = DateTime.UtcNow;
            }
            update.InnerValue.HistorySamples = history.ToArray();
            update.InnerValue.SeverityLevelValue = (int)perfData.SeverityLevel;
        }

        private ZalriVioRecordData use_as_fallback_counters_data(ZalriVioRecordData recordData)
        {
            if (recordData == null)
            {
                return null;
            }
            // ToList copies the matching properties first, so AddOrUpdateProperty can change
            // recordData.Properties during the loop.
            using (var propertiesEnumerator = recordData.Properties.OfType<DefaultUpdate>().ToList().GetEnumerator())
            {
                while (propertiesEnumerator.MoveNext())
                {
                    var defaultCounter = propertiesEnumerator.Current;
                    // Only DefaultUpdate entries whose Value is a PerfCounterUpdateRequest are
                    // rewritten. Each is replaced under the same property name by the request's
                    // inner Value.
                    if (!(defaultCounter.Value is PerfCounterUpdateRequest counterUpdate))
                    {
                        continue;
                    }

                    recordData.AddOrUpdateProperty(defaultCounter.PropertyName, counterUpdate.Value);
                }
            }

            return recordData;
        }
    }
}
