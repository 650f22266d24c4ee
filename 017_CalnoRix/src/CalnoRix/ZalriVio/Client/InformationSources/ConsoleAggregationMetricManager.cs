/*
 * Aggregates folder statistics and process metrics for a repository tree, either across the whole
 * records database or for one sub-tree written into a separate aggregation database. The outer
 * manager gathers leaf stats and turns FolderStats rows into folder updates. A data-collection
 * state turns those updates into record events, which are committed in one FolderAggergation
 * transaction. CreateSubTreeManager gives the same collector to a nested manager, which filters
 * every query by a case-insensitive path regex rooted at its scope folder. OnStart opens the
 * folder update bridge before the base start runs, and OnStopping disposes it after the base stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public class ConsoleAggregationMetricManager : AggregationMetricsManager
    {
        /// <summary>
        /// Source of the FolderStats table, kept apart from recordsDB, which holds the folder and
        /// computer records.
        /// </summary>
        protected IRecordsDB statsDB;

        public ConsoleAggregationMetricManager(IRecordsDB statsDB, IRecordsDB recordsDB, IRepositoryTree tree, IRepositoryTreeAdapter treeAdapter) : base(recordsDB, tree, treeAdapter)
        {
            this.statsDB = statsDB;
            // The collector reads from both databases and is later shared with every sub-tree
            // manager this instance creates.
            folderStatsDataCollector = new FolderStatsDataCollector(recordsDB, statsDB);
            
            // Two separate state objects are created from the same collector, and folder
            // aggregation in this class goes through folderFolderDCState.
            folderFolderDCState = folderStatsDataCollector.CreateDataCollectionState();
            leafFolderDCState = folderStatsDataCollector.CreateDataCollectionState();
        }

        private FolderStatsDataCollector folderStatsDataCollector;
        private FolderDCState folderFolderDCState;
        private FolderDCState leafFolderDCState;
        /// <summary>
        /// Null until OnStart runs; it is passed to CreateFolderUpdatesFromStats and disposed in
        /// OnStopping.
        /// </summary>
        private FolderUpdateBridge folderUpdateBridge;


        /// <summary>
        /// Selects Computers records whose ExcludeFromView property index has the value false.
        /// </summary>
        private static readonly ResourceDescriptor excludeFromViewComputersDescriptor = new ResourceDescriptor
        {
            ResourceName = "Computers",
            IndexProperty = "ExcludeFromView",
            Key = false,
            QueryType = RecordsDBQueryType.PropertyIndex,
        };

        public override Task InvalidateFolderMetrics(CancellationToken token)
        {
            // Runs before the FolderStats table is queried below.
            folderStatsDataCollector.GatherLeafsStats();

            var statsListSource = statsDB.Query("FolderStats");
            var statUpdateList = statsListSource.Select(x => x.GetRecordData()).ToList();
            // This snapshot of all folders is used three times: as context for the collector, as
            // context for the state, and as the source of the allowed IDs.
            var folderStats = recordsDB.QueryTable<paFolderRecord>("Folders").ToList(); 

            // Materialised with ToList so that the collector runs only once for this pass.
            var updatesForFolders = folderStatsDataCollector.CreateFolderUpdatesFromStats(statUpdateList, true, folderStats, false, default, folderUpdateBridge).ToList(); 
            var eventsToSend = folderFolderDCState.CompleteDataAccordingToState(updatesForFolders, folderStats);

            var folderRecordsTran = recordsDB.CreateTransaction(DBTransactionType.FolderAggergation);
            // IDs of folders that exist in recordsDB at snapshot time.
            var checkedFolders = folderStats.Select(x => x.ID).ToHashSet();

            // Add events are always written, and Update events are written only for IDs in the
            // snapshot. Any other event type is ignored, so an Update for a folder ID absent from
            // the Folders table is dropped.
            foreach (var folderEvent in eventsToSend)
            {
                switch (folderEvent.EventType)
                {
                    case RecordEventType.Add:
                        folderRecordsTran.Update(folderEvent.Data);
                        break;
                    case RecordEventType.Update:
                        if (checkedFolders.Contains(folderEvent.Data.RecordId))
                        {
                            folderRecordsTran.Update(folderEvent.Data);
                        }
                        break;
                }
            }

            // All writes land in a single commit, and the token is never checked.
            folderRecordsTran.Commit();
            return Task.FromResult(0);
        }

        public override Task UpdateProcessAggregation(CancellationToken token)
        {
            // Folders with an empty delivery group GUID are skipped. Two folders sharing a GUID
            // make ToDictionary throw.
            var computers = recordsDB.Query(excludeFromViewComputersDescriptor).Cast<paRecord>().ToList();
            var foldersForGroup = recordsDB.Query("Folders").OfType<paXDResourceFolder>()
                .Select(x => Tuple.Create(Convert.ToString(x.GetProperty("xdDeliveryGroupGUID")), (paRecord)x))
                .Where(x => !string.IsNullOrEmpty(x.Item1))
                .ToDictionary(x => x.Item1, x => x.Item2);
            // Passes the base anyCharacterRegex, whereas the sub-tree manager passes its scope
            // regex.
            UpdateProcessAggregation(token, computers, foldersForGroup, anyCharacterRegex);
            return Task.FromResult(0);
        }

        public override IAggregationMetricsManager CreateSubTreeManager(string folderId, IRecordsDB aggregationDB)
        {
            // The sub-tree manager shares the collector but gets a fresh state of its own. It
            // writes to aggregationDB and copies both intervals from this manager.
            return new FolderSubTreeManager(statsDB, recordsDB, aggregationDB, tree, folderStatsDataCollector, folderId, folderStatsDataCollector.CreateDataCollectionState())
            {
                ProcessAggregationInterval = ProcessAggregationInterval,
                FolderAggregationInterval = FolderAggregationInterval,
            };
        }


        private class FolderSubTreeManager : SubTreeAggregationManager
        {
            IRecordsDB statsDB;
            FolderStatsDataCollector folderStatsDataCollector;
            FolderDCState folderFolderDCState;
            /// <summary>
            /// For the path Root\A, the pattern matches Root\A and Root\A\B but not Root\AB,
            /// ignoring case.
            /// </summary>
            private Func<string, Regex> createRegex = x => new Regex("^" + Regex.Escape(x) + @"(\\|$)", RegexOptions.IgnoreCase);
            
            public FolderSubTreeManager(IRecordsDB statsDB, IRecordsDB recordsDB, IRecordsDB aggregationDB,
                IRepositoryTree tree, FolderStatsDataCollector folderStatsDataCollector, string folderId,
                FolderDCState folderFolderDCState)
            {
                this.recordsDB = recordsDB;
                this.statsDB = statsDB;
                this.aggregationDB = aggregationDB;
                this.folderStatsDataCollector = folderStatsDataCollector;
                this.tree = tree;
                // The as cast yields null when the record is not a tree container. Both override
                // methods return early when the scope has no root.
                var rootFolder = tree.FindRecordByGuid(folderId) as paTreeContainerEntityRecord;
                scope = new SubTreeScope(tree, rootFolder);
                this.folderFolderDCState = folderFolderDCState;
            }

            public override Task InvalidateFolderMetrics(CancellationToken token)
            {
                var rootScopeFolder = scope.GetRootScope();
                if (rootScopeFolder == null)
                {
                    return Task.FromResult(0);
                }
                var regex = createRegex(rootScopeFolder.Path);
                // Keeps only FolderStats rows whose Path is the scope folder or lies beneath it.
                var statsListSource = statsDB.Query("FolderStats").Where(x => regex.IsMatch(Convert.ToString(x.GetProperty("Path"))));
                var statUpdateList = statsListSource.Select(x => x.GetRecordData()).ToList();
                var folderStats = recordsDB.QueryTable<paFolderRecord>("Folders").ToList();

                // All folders still go to the collector and the state, and the scope filter is
                // applied to IDs only.
                var scopeFolderStats = folderStats.Where(x => regex.IsMatch(x.Path)).ToList(); 
                var checkedFolders = scopeFolderStats.Select(x => x.ID).ToHashSet();
                // This is left as a deferred query, so it is enumerated again, collector call
                // included, by each consumer below.
                var updatesForFolders = folderStatsDataCollector.CreateFolderUpdatesFromStats(statUpdateList, true, folderStats, false, null, null)
                    .Where(x => checkedFolders.Contains(x.RecordId));
                var events = folderFolderDCState.CompleteDataAccordingToState(updatesForFolders, folderStats); 

                // IDs in scope that received a stats update in this pass.
                var updatedFolders = updatesForFolders.Select(x => x.RecordId).ToHashSet();

                // A scope folder with no stats gets a reset record sent as an Add event. For
                // example, if the scope holds A and B and only A has stats, B is reset.
                foreach (var missingFolder in checkedFolders.Where(x => !updatedFolders.Contains(x)).ToArray())
                {
                    var folderRecordData = new ZalriVioRecordData("Folders", missingFolder);
                    folderFolderDCState.AppendResetData(folderRecordData, null);
                    events.Add(new RecordEvent(RecordEventType.Add, folderRecordData));
                }
                // Existing aggregation folders, keyed ignoring case. An entry is removed once it
                // has been updated.
                var aggregationFolders = aggregationDB.Query("Folders")
                    .ToDictionary(x => x.ID, StringComparer.OrdinalIgnoreCase);

                var folderRecordsTran = aggregationDB.CreateTransaction(DBTransactionType.FolderAggergation);

                foreach (var folderEvent in events)
                {
                    var folderUpdateData = folderEvent.Data;
                    switch (folderEvent.EventType)
                    {
                        // Add and Upsert events apply only to folders that are both in the tree
                        // and in scope.
                        case RecordEventType.Add:
                        case RecordEventType.Upsert:
                            var folderRecord = tree.FindRecordByGuid(folderUpdateData.RecordId);
                            if (folderRecord != null && checkedFolders.Contains(folderUpdateData.RecordId))
                            {
                                paRecord currentAggregationFolder;
                                if (aggregationFolders.TryGetValue(folderUpdateData.RecordId, out currentAggregationFolder))
                                {
                                    // An existing aggregation record first has its main-DB feeds
                                    // synced, then is updated in place.
                                    SyncMainDBFeeds(folderRecord, folderUpdateData);
                                    folderRecordsTran.Update(folderUpdateData);
                                    aggregationFolders.Remove(folderUpdateData.RecordId);
                                }
                                else
                                {
                                    // A missing record is built from the tree record's parameters,
                                    // overlaid with the update's properties, and then added.
                                    var aggregationFolderParams = aggregationDB.CreateCreationParams(folderRecord.EntityName, folderRecord.ID);
                                    aggregationFolderParams.CloneRecordParameters(folderRecord);
                                    folderUpdateData.Properties.ForEach(x => aggregationFolderParams.Data.AddOrUpdateProperty(x.PropertyName, x.Value));
                                    var aggregationFolder = aggregationDB.CreateRecord(aggregationFolderParams);
                                    folderRecordsTran.AddRecord(aggregationFolder, false);
                                }
                            }
                            break;
                        case RecordEventType.Update:
                            // Update events for folders outside the scope delete the matching
                            // aggregation record, while those inside it are applied.
                            if (!checkedFolders.Contains(folderUpdateData.RecordId))
                            {
                                folderRecordsTran.RemoveRecord(folderUpdateData.TableName, folderUpdateData.RecordId, false);
                            }
                            else
                            {
                                folderRecordsTran.Update(folderUpdateData);
                            }
                            break;
                    }
                    
                }
                
                // All adds, updates and deletes are committed together, and the token is never
                // checked.
                folderRecordsTran.Commit();
                return Task.FromResult(0);

            }

            public override Task UpdateProcessAggregation(CancellationToken token)
            {
                var rootScopeFolder = scope.GetRootScope();
                if (rootScopeFolder == null)
                {
                    return Task.FromResult(0);
                }
                var regex = createRegex(rootScopeFolder.Path);
                // Computers are filtered by ParentFolderPath and delivery-group folders by Path,
                // both against the scope regex.
                var computers = recordsDB.Query(excludeFromViewComputersDescriptor)
                    .Cast<paRecord>().Where(x => regex.IsMatch(Convert.ToString(x.GetProperty("ParentFolderPath")))).ToList();

                var foldersForGroup = recordsDB.Query("Folders").OfType<paXDResourceFolder>()
                    .Where(x => regex.IsMatch(Convert.ToString(x.GetProperty("Path")))).Select(x =>
                        Tuple.Create(Convert.ToString(x.GetProperty("xdDeliveryGroupGUID")),
                            (paRecord)x)).Where(x => !string.IsNullOrEmpty(x.Item1))
                    .ToDictionary(x => x.Item1, x => x.Item2);
                UpdateProcessAggregation(token, computers, foldersForGroup, regex);
                return Task.FromResult(0);
            }

            /// <summary>
            /// Updates from FolderAggergation transactions are not forwarded, keeping this
            /// manager's own folder commits from reaching the base handler.
            /// </summary>
            protected override void OnReocrdUpdate(UpdateRecordEventArgs e)
            {
                if(e.TransactionType!=DBTransactionType.FolderAggergation)
                    base.OnReocrdUpdate(e);
            }
        }

       
        protected override void OnStopping()
        {
            base.OnStopping();
            // The null-conditional covers a manager that was stopped without OnStart ever running.
            folderUpdateBridge?.Dispose();
        }

        protected override void OnStart()
        {
            // The bridge is opened before base.OnStart, so it is already set when base start-up
            // runs.
            folderUpdateBridge =
                folderStatsDataCollector.StreamDataSourceUpdatesToFolders();
            base.OnStart();
        }
    }
}
