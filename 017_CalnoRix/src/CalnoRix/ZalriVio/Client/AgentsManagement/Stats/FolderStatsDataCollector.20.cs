/*
 * Builds aggregated folder records from per-folder stat updates. BuildRootFolderRecord left-joins
 * the incoming updates to repository folder records and fans each pair out to its ancestor folders
 * through ExpandToParents and BuildFolderTuple. It then reduces the pairs for one target folder
 * with the aggregation map into a single record. CreateFolderUpdate turns a stat record into a
 * "Folders" update, converting counter stats into PerfCounterUpdateRequest values and evaluating
 * the mapped expressions. The two StreamDataSourceUpdates methods replace a FolderUpdateBridge
 * under syncLock, and GetStatsPipelineUpdates reads whichever stats bridge is current.
 */
using System;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Common.Mapping;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.General;
using System.Collections.Concurrent;
using System.Collections.Generic;
using log4net;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class FolderStatsDataCollector
    {
        private ZalriVioRecordData BuildRootFolderRecord(IEnumerable<ZalriVioRecordData> updates, IRepositoryTree repositoryTree, Dictionary<string, paFolderRecord> joinedFolders, string joinToFolderId)
        {

            // Materialized once because the updates are enumerated twice, by ToDictionary and by
            // BuildStatsLookup.
            var updatesList = updates.ToList();

            // ToDictionary throws if two updates share a RecordId that differs only by case or not
            // at all.
            var dataCollectorFolderWithIds = updatesList.ToDictionary(key => key.RecordId, StringComparer.OrdinalIgnoreCase);
            var leftJoinedValues = dataCollectorFolderWithIds.LeftJoin(joinedFolders).Values;
            var statsById = BuildStatsLookup(updatesList);
            // Lazy: each joined pair yields one tuple per ancestor path whose folder record
            // exists, so one update can feed several folder levels.
            var leftJoinedItems = leftJoinedValues.SelectMany((tuple) => ExpandToParents(tuple.Item1, tuple.Item2, statsById));

            var topLevelFolder = repositoryTree.GetRootFolder().ID;
            // String.Equals here is ordinal and case-sensitive, unlike the case-insensitive
            // dictionary above.
            if (joinToFolderId.Equals(topLevelFolder)) //joinToFolder is root
            {
                // For the root, only expanded rows whose record ID equals the root ID are reduced,
                // and the result is stamped with that ID.
                return ExtractMatchedStats(leftJoinedItems).Where(cupdRes => cupdRes.RecordId == topLevelFolder).Reduce(aggMap.Map, false).WriteId(topLevelFolder);
            }

            //Assign join results 
            updates = leftJoinedItems.Where(x => x.Item2.ID == joinToFolderId).Select(x => x.Item1);

            // Only rows whose joined folder is the target are reduced; WriteId then gives the
            // aggregate the target folder's ID.
            var what = updates.Reduce(aggMap.Map, false).WriteId(joinToFolderId);
            return what;
        }

        private bool IsIncludedFolderType(ZalriVioRecordData data)
        {
            // A missing FolderType yields null, so such records are never included.
            var folderType = data.GetPropertyValueOrDefault("FolderType", null);
            if(folderType != null)
            {
                // The cast unboxes the stored value and throws if it is not a boxed value of the
                // enum's type.
                var folderEntityType = (eFolderType)folderType;
                //Explicit to make sure anyone adding items in the future discusses this contract
                if (folderEntityType == eFolderType.User || folderEntityType == eFolderType.Machine)
                {
                    // Only User and Machine folders qualify; every other folder type returns
                    // false.
                    return true;
                }
            }
            return false;
        }

        private ZalriVioRecordData CreateFolderUpdate(ZalriVioRecordData stat)
        {
            // The output record is always in the "Folders" table under the stat's own RecordId.
            ZalriVioRecordData update = new ZalriVioRecordData("Folders", stat.RecordId);
            
            // Mutates the input stat in place: every averaged key holding a CounterStat is
            // replaced by its averaged value, so the expressions below see averages and not sums.
            foreach (var key in aggMap.ReduceByKeyMethods.Where(kp => kp.Value == AggMethod.Avg).Select(kp => kp.Key))
            {
                var counterAvg = stat.GetPropertyValueOrDefault(key, null);
                if (counterAvg != null && counterAvg is CounterStat)
                {
                    var unpackedAvg = ((CounterStat)counterAvg).Avg();
                    stat.AddOrUpdateProperty(key, new PerfCounterUpdateRequest(unpackedAvg.Total, unpackedAvg.Tag));
                }
            }

            //Add the entire map since it could be an ID that is contained in the query
            foreach (var pair in aggMap.Expressions)
            {   
                // Null entries are logged and skipped rather than failing the whole update.
                if (pair.Key == null || pair.Value == null)
                {
                    Log.Info("in CreateFolderUpdateFromStats null kp key or value");
                }
                else
                {
                    try
                    {
                        // Expressions run against the already-averaged stat; a throwing expression
                        // is logged and its key is left out of the update.
                        object val = pair.Value(stat);
                        if (val is PerfData perfData)
                        {
                            // PerfData is reduced to its current value plus tag.
                            update.AddOrUpdateProperty(pair.Key, new PerfCounterUpdateRequest(perfData.fCurrentValue, perfData.Tag));
                        }
                        else
                        {
                            update.AddOrUpdateProperty(pair.Key, val);
                        }
                    }
                    catch (Exception ex)
                    {
                        var message = "in CreateFolderUpdateFromStats Error on kp " + pair.Key + sxDebug.GetRecursiveException(ex);
                        Log.Error(message);
                    }
                }
            }

            // Copies the stat's remaining properties, skipping identity fields, names without a
            // descriptor and names already written by an expression.
            foreach (var prop in stat.Properties)
            {
                if (prop == null)
                {
                    Log.Info("in CreateFolderUpdateFromStats null prop");
                }
                else if (!aggMap.IsIdentityField(prop.PropertyName))
                {
                    ZalriVioFieldDescriptor field;
                    if (FieldDescriptors2.TryGetValue(prop.PropertyName, out field))
                    {
                        if (!aggMap.Expressions.ContainsKey(prop.PropertyName)) //Only add non translated expressions
                        {
                            if (field != null && field.IsCounter)
                            {
                                // For counter fields a ready PerfCounterUpdateRequest passes
                                // through unchanged, a CounterStat is converted using its Total,
                                // and any other value is dropped.
                                var counter = prop.Value as PerfCounterUpdateRequest;
                                if(counter != null)
                                {
                                    update.AddOrUpdateProperty(prop.PropertyName, counter);
                                    continue;
                                }
                                if (!(prop.Value is CounterStat)) continue;
                                var counterStat = prop.Value as CounterStat;
                                update.AddOrUpdateProperty(prop.PropertyName, new PerfCounterUpdateRequest(counterStat.Total, counterStat.Tag));
                            }
                            else
                            {
                                if (field == null)
                                {
                                    // A null descriptor is only logged; the property is still
                                    // copied by the branch below.
                                    Log.Info("in CreateFolderUpdateFromStats null field on prop " + prop.PropertyName);
                                }
                                if(prop.Value is CounterStat)
                                {
                                    var counterStat = prop.Value as CounterStat;
                                    update.AddOrUpdateProperty(prop.PropertyName, new PerfCounterUpdateRequest(counterStat.Total, counterStat.Tag));
                                }
                                else
                                {
                                    update.AddOrUpdateProperty(prop.PropertyName, prop.Value);
                                }
                            }
                        }

                    }
                }
            }
            return update;
        }

        private IEnumerable<Tuple<ZalriVioRecordData, paFolderRecord>> ExpandToParents(ZalriVioRecordData dataCollectorFolder, paFolderRecord joinedFolder, Dictionary<string, ZalriVioRecordData> unificationKeyToFolderUpdate)
        {
            try
            {
                // The joined repository folder's path takes precedence over the path the update
                // itself carries.
                var folderPath = joinedFolder != null ? joinedFolder.Path : Convert.ToString(dataCollectorFolder.GetPropertyValueOrDefault("Path", null));
                string[] folderPaths;
                if (joinedFolder != null && joinedFolder.EntityType == eEntityType.AzureSubscription)
                {
                    // A subscription contributes only its own full path, so it is never expanded
                    // to ancestors.
                    folderPaths = new[] { folderPath };
                }
                else if (joinedFolder != null && joinedFolder.EntityType == eEntityType.AzureResourceGroup)
                {
                    // A resource group path is cut at its last backslash, e.g. "X\Y\Z" becomes
                    // "X\Y" and "Z", giving templates "X\Y\Z" and "X\Y". With no backslash,
                    // Substring throws and the catch below logs and rethrows.
                    var lastSeparatorIndex = folderPath.LastIndexOf('\\');
                    folderPaths = new[] { folderPath.Substring(0, lastSeparatorIndex), folderPath.Substring(lastSeparatorIndex + 1) };
                }
                else if (!string.IsNullOrEmpty(folderPath) && !(joinedFolder != null && joinedFolder.EntityType == eEntityType.AzureConnection))
                {
                    // Ordinary paths split on every backslash. A connection or an empty path gets
                    // no segments, and therefore produces no tuples at all.
                    folderPaths = folderPath.Split('\\');
                }
                else
                {
                    folderPaths = new string[0];
                }

                // Builds full path prefixes from longest to shortest: for "A\B\C", idx 0 gives
                // "A\B\C", idx 1 "A\B" and idx 2 "A".
                var pathTemplatePairs = folderPaths.Select((item, idx) => string.Join(@"\", folderPaths, 0, folderPaths.Length - idx));
                // This copy is shared by every ancestor tuple built below and holds only the
                // mapped properties.
                var outputFolderUpdate = new ZalriVioRecordData(dataCollectorFolder.TableName, dataCollectorFolder.RecordId);
                foreach (var property in dataCollectorFolder.Properties)
                {
                    // Only properties whose name is in the field description map are copied.
                    // Enum.Parse throws for a name that is not a ZalriVioPropertyNames member, and
                    // the catch below logs and rethrows it.
                    if (ZalriVioFieldDescriptions.ZalriVioFieldDescriptionPropertyMap.ContainsKey((ZalriVioPropertyNames)Enum.Parse(typeof(ZalriVioPropertyNames), property.PropertyName)))
                    {
                        outputFolderUpdate.AddOrUpdateProperty(property.PropertyName, property.Value);
                    }
                }

                var folderRecords = GetFoldersByPathWithoutDuplicates();
                // When the update lacks FolderType, it is taken from the repository folder found
                // by path and written onto the input record. The copy made above does not receive
                // it.
                if (!dataCollectorFolder.Properties.ContainsProperty("FolderType"))
                {
                    var joinedParentDataCollectorFolder = FindFolderByPath(folderPath, folderRecords);
                    if (joinedParentDataCollectorFolder != null)
                    {
                        var folderType = (eFolderType) joinedParentDataCollectorFolder.GetPropertyValueOrDefault("FolderType");
                        dataCollectorFolder.AddOrUpdateProperty("FolderType", folderType);
                    }
                }
                // The Select is deferred, so errors in BuildFolderTuple occur during later
                // enumeration, outside this try/catch.
                return pathTemplatePairs.Select((pathTemplate) =>
                {
                    // Prefixes with no folder record give a null parent; the Where below drops
                    // those tuples.
                    folderRecords.TryGetValue(pathTemplate, out var parentFolderRecord);
                    return BuildFolderTuple(dataCollectorFolder, outputFolderUpdate, parentFolderRecord, unificationKeyToFolderUpdate);
                }).Where((t) => t.Item1 != null && t.Item2 != null);
            }
            catch(Exception ex)
            {
                Log.Error($"Error on ExpandToParents folder Name= {joinedFolder?.sName} ,folder Path = {joinedFolder?.Path}, folder EntityType = {joinedFolder?.EntityType} .", ex);
                throw;
            }

        }

        /// <summary>
        /// An exact key match wins. Otherwise the first key contained anywhere in the path, as a
        /// substring, selects one subtree to search, and the loop stops there even if that search
        /// finds nothing.
        /// </summary>
        private paFolderRecord FindFolderByPath(string currentFolderPath, Dictionary<string, paFolderRecord> folderRecords)
        {
            paFolderRecord foundFolderRecord = null;
            foreach (var curr in folderRecords)
            {
                if (currentFolderPath == curr.Key)
                {
                    return curr.Value;
                }
                else if (currentFolderPath.Contains(curr.Key))
                {
                    var temp = curr.Value;
                    foundFolderRecord = FindFolderInChildren(currentFolderPath, temp.Children);
                    break;
                }
            }
            // Null when no key equals or is contained in the path.
            return foundFolderRecord;

        }

        /// <summary>
        /// Depth-first search for a folder whose Path equals the given path exactly; non-folder
        /// repository entries are skipped.
        /// </summary>
        private paFolderRecord FindFolderInChildren(string currentFolderPath, Dictionary<string, paRepositoryRecord> repos)
        {
            paFolderRecord foundFolderRecord = null;
            if (repos.Count == 0)
            {
                return null;
            }

            foreach (var kp in repos)
            {
                if (kp.Value is paFolderRecord folder)
                {
                    if (currentFolderPath == folder.Path)
                    {
                        foundFolderRecord = folder;
                    }
                    else
                    {
                        foundFolderRecord = FindFolderInChildren(currentFolderPath, folder.Children);
                    }

                }
                // Stops at the first hit, so the earliest match in dictionary order is returned.
                if (foundFolderRecord != null)
                {
                    break;
                }
            }

            return foundFolderRecord;
        }

        private Tuple<ZalriVioRecordData, paFolderRecord> BuildFolderTuple(ZalriVioRecordData joinedCollectorFolder, ZalriVioRecordData expandedCollectorFolder, paFolderRecord repoJoinedFolder, Dictionary<string, ZalriVioRecordData> unificationKeyToFolderUpdate)
        {
            // Convert.ToBoolean treats a missing (null) flag as false.
            var removeFromRootLevel = Convert.ToBoolean(joinedCollectorFolder.GetPropertyValueOrDefault("ExcludeFromRoot"));
            var removeFromParentLevel = Convert.ToBoolean(joinedCollectorFolder.GetPropertyValueOrDefault("ExcludeFromParent"));
            var aggregationUnificationKey = joinedCollectorFolder.GetPropertyValueOrDefault("AggregationUnificationKey", string.Empty).ToString();
            // Unification exclusions apply only when another record instance, compared by
            // reference, is already registered under the same unification key.
            bool excludeFieldsFromUnification = !string.IsNullOrEmpty(aggregationUnificationKey) && unificationKeyToFolderUpdate.TryGetValue(aggregationUnificationKey, out var sameKeyItem) && sameKeyItem != joinedCollectorFolder;

            // With no parent record, or when the parent is the update's own folder, the original
            // record is returned unchanged with no exclusions.
            if (repoJoinedFolder == null || string.Compare(repoJoinedFolder.ID, joinedCollectorFolder.RecordId, ignoreCase: true) == 0)
            {
                return Tuple.Create(joinedCollectorFolder, repoJoinedFolder);
            }

            // Otherwise a new record is created under the parent folder's ID so the parent level
            // aggregates it.
            var outputJoinedCollectorFolder = new ZalriVioRecordData(joinedCollectorFolder.TableName, repoJoinedFolder.ID);
            var excludeFields = excludeFieldsFromUnification ? Convert.ToString(joinedCollectorFolder.GetPropertyValueOrDefault("FieldsForUnification"))?.Split(';').ToHashSet() : new HashSet<string>();
            if (removeFromRootLevel)
            {
                // ExcludeFields are added only for a parent whose oGuid equals Guid.Empty.
                if (repoJoinedFolder.oGuid == Guid.Empty)
                {
                    var removeFromRootPropertyNames = Convert.ToString(joinedCollectorFolder.GetPropertyValueOrDefault("ExcludeFields")).Split(';');
                    excludeFields = excludeFields.Union(removeFromRootPropertyNames).ToHashSet();
                }
            }
            if (removeFromParentLevel)
            {
                var toExcludeFromParent = Convert.ToString(joinedCollectorFolder.GetPropertyValueOrDefault("ExcludeFromParentFieldList")).Split(';');


                excludeFields = excludeFields.Union(toExcludeFromParent).ToHashSet();
            }


            // Any exclusion builds a fresh collection holding only the kept properties.
            if (excludeFields.Any())
            {
                outputJoinedCollectorFolder.Properties = new Schema.Properties.PropertyUpdateCollection();

                var remainingPropertyNames = expandedCollectorFolder.Properties.Where(x => !excludeFields.Contains(x.PropertyName))
                            .ForEach(prop => outputJoinedCollectorFolder.AddOrUpdateProperty(prop.PropertyName, prop.Value));
            }
            else
            {
                // Without exclusions the same Properties collection instance is assigned, so every
                // ancestor record built from one expansion shares it.
                outputJoinedCollectorFolder.Properties = expandedCollectorFolder.Properties;
            }

            return Tuple.Create(outputJoinedCollectorFolder, repoJoinedFolder);
        }

        public FolderUpdateBridge StreamDataSourceUpdatesToStats()
        {
            // The bridge is created outside the lock; only the swap is guarded.
            var updateBridge = new FolderUpdateBridge(aggMap.Map, recordsDB, true);
            lock (syncLock)
            {
                if (statsBridge != null)
                {
                    // The previous bridge is disposed before it is replaced, so any caller still
                    // holding it keeps a disposed object.
                    statsBridge.Dispose();
                }

                statsBridge = updateBridge;
            }
            // Returned to the caller, while the field keeps a reference for
            // GetStatsPipelineUpdates.
            return updateBridge;
        }

        public FolderUpdateBridge StreamDataSourceUpdatesToFolders()
        {
            // Same replace-and-dispose pattern as the stats bridge, but stored in foldersBridge.
            var updateBridge = new FolderUpdateBridge(aggMap.Map, recordsDB, true);

            lock (syncLock)
            {
                if (foldersBridge != null)
                {
                    foldersBridge.Dispose();
                }

                foldersBridge = updateBridge;
            }
            return updateBridge;
        }

        private IEnumerable<ZalriVioRecordData> GetStatsPipelineUpdates()
        {
            // The field is read once into a local so that a concurrent swap cannot change it
            // between the null check and the call; no lock is taken.
            var bridge = statsBridge;
            if (bridge == null)
            {
                // No bridge yet yields an empty sequence instead of null.
                return new ZalriVioRecordData[0];
            }
            return bridge.GetPipelineUpdates();
        }
    };
}
