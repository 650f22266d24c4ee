/*
 * Merges configuration changes into existing settings objects and keyed configuration collections,
 * creating the target when it is null and returning it. Single objects go through SyncObject,
 * which hands target and source to a per-type delegate; every wrapper except SyncAzureKeyChainIds
 * uses the item's SynchronizeChanges as that delegate. Keyed collections are brought up to date in
 * one of two ways: from a full source dictionary by comparing key sets, or from a Changeset by
 * applying its Added, Deleted and Updated lists in that order. MergeChangeset does the same
 * reconciliation on a plain list of models instead of a configuration collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.Collections;
using CalnoRix.Configuration;

namespace paClient.Core
{
    /// <summary>
    /// Callers must store the returned value. A null target is replaced by a new instance that only
    /// the return value carries, and several overloads return null for a null source or changeset.
    /// </summary>
    internal static class ConfigurationSyncHelper
    {
        public static ProxySettingsConfigElement SyncProxySettings(ProxySettingsConfigElement target, ProxySettingsConfigElement source)
        {
            return ConfigurationSyncHelper.SyncObject<ProxySettingsConfigElement>(target, source, delegate(ProxySettingsConfigElement item, ProxySettingsConfigElement changes)
            {
                item.SynchronizeChanges(changes);
            });
        }

        public static cuHypervisorAttributes SyncHypervisorAttributes(cuHypervisorAttributes target, cuHypervisorAttributes source)
        {
            return ConfigurationSyncHelper.SyncObject<cuHypervisorAttributes>(target, source, delegate(cuHypervisorAttributes item, cuHypervisorAttributes changes)
            {
                item.SynchronizeChanges(changes);
            });
        }

        /// <summary>
        /// Shared by the single-object wrappers. A null source yields null and drops the target,
        /// even a non-null one. A null target is replaced by a parameterless-constructed T, which
        /// the new() constraint allows, and the delegate then updates that instance from source.
        /// For example, target null with source set returns a new T built from source's values.
        /// </summary>
        private static T SyncObject<T>(T target, T source, Action<T, T> synchronize) where T : class, new()
        {
            if (source == null)
            {
                return default(T);
            }
            T result = target;
            if (target == null)
            {
                result = Activator.CreateInstance<T>();
            }
            target = result;
            synchronize(target, source);
            return target;
        }

        public static KeyedConfigurationCollection<HypervisorConnectViaSettings> SyncConnectViaSettings(KeyedConfigurationCollection<HypervisorConnectViaSettings> target, KeyedConfigurationCollection<HypervisorConnectViaSettings> source)
        {
            return ConfigurationSyncHelper.SyncCollection<HypervisorConnectViaSettings, HypervisorConnectViaSettings>(target, source, delegate(HypervisorConnectViaSettings item, string key, HypervisorConnectViaSettings changes)
            {
                item.SynchronizeChanges(changes);
            });
        }

        public static KeyedConfigurationCollection<AzureKeyChainIdItem> SyncAzureKeyChainIds(KeyedConfigurationCollection<AzureKeyChainIdItem> target, KeyedConfigurationCollection<AzureKeyChainIdItem> source)
        {
            // Unlike the other wrappers, this copies only KeyChainId from each source item and
            // ignores the key argument.
            return ConfigurationSyncHelper.SyncCollection<AzureKeyChainIdItem, AzureKeyChainIdItem>(target, source, delegate(AzureKeyChainIdItem item, string key, AzureKeyChainIdItem changes)
            {
                item.KeyChainId = changes.KeyChainId;
            });
        }

        public static KeyedConfigurationCollection<ViewPresetName> SyncViewPresets(KeyedConfigurationCollection<ViewPresetName> target, KeyedConfigurationCollection<ViewPresetName> source)
        {
            return ConfigurationSyncHelper.SyncCollection<ViewPresetName, ViewPresetName>(target, source, delegate(ViewPresetName item, string key, ViewPresetName changes)
            {
                item.SynchronizeChanges(changes);
            });
        }

        public static FolderSyncSettings SyncFolderSyncSettings(FolderSyncSettings target, FolderSyncSettings source)
        {
            return ConfigurationSyncHelper.SyncObject<FolderSyncSettings>(target, source, delegate(FolderSyncSettings item, FolderSyncSettings changes)
            {
                item.SynchronizeChanges(changes);
            });
        }

        public static KeyedConfigurationCollection<FolderSyncExclusion> SyncFolderSyncExclusions(KeyedConfigurationCollection<FolderSyncExclusion> target, KeyedConfigurationCollection<FolderSyncExclusion> source)
        {
            return ConfigurationSyncHelper.SyncCollection<FolderSyncExclusion, FolderSyncExclusion>(target, source, delegate(FolderSyncExclusion item, string key, FolderSyncExclusion changes)
            {
                item.SynchronizeChanges(changes);
            });
        }

        public static AzureCollectingRulesSettings SyncAzureCollectingRules(AzureCollectingRulesSettings target, AzureCollectingRulesSettings source)
        {
            return ConfigurationSyncHelper.SyncObject<AzureCollectingRulesSettings>(target, source, delegate(AzureCollectingRulesSettings item, AzureCollectingRulesSettings changes)
            {
                item.SynchronizeChanges(changes);
            });
        }

        public static KeyedConfigurationCollection<AzureCollectingRulesRegion> SyncAzureCollectingRulesRegions(KeyedConfigurationCollection<AzureCollectingRulesRegion> target, KeyedConfigurationCollection<AzureCollectingRulesRegion> source)
        {
            return ConfigurationSyncHelper.SyncCollection<AzureCollectingRulesRegion, AzureCollectingRulesRegion>(target, source, delegate(AzureCollectingRulesRegion item, string key, AzureCollectingRulesRegion changes)
            {
                item.SynchronizeChanges(changes);
            });
        }

        public static KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> SyncAzureExcludedResourceGroupPaths(KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> target, KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> source)
        {
            return ConfigurationSyncHelper.SyncCollection<AzureCollectingRulesExcludedResourceGroupPath, AzureCollectingRulesExcludedResourceGroupPath>(target, source, delegate(AzureCollectingRulesExcludedResourceGroupPath item, string key, AzureCollectingRulesExcludedResourceGroupPath changes)
            {
                item.SynchronizeChanges(changes);
            });
        }

        /// <summary>
        /// Fixes the collection type to KeyedConfigurationCollection&lt;TItem&gt;. The collection
        /// wrappers above reach this overload by passing their source collection as the dictionary,
        /// so the full key-set comparison below applies to them.
        /// </summary>
        public static KeyedConfigurationCollection<TItem> SyncCollection<TItem, TSource>(KeyedConfigurationCollection<TItem> collection, IDictionary<string, TSource> source, Action<TItem, string, TSource> synchronize) where TItem : IKeyedItem, new()
        {
            return ConfigurationSyncHelper.SyncCollection<KeyedConfigurationCollection<TItem>, TItem, TSource>(collection, source, synchronize);
        }

        /// <summary>
        /// Applies a changeset to the collection, returning null rather than the collection when
        /// changeset is null. Keys come from keySelector when it is given, otherwise from each
        /// model's GetKey, via ResolveKey. Adds run first, then deletes, then updates, so a key
        /// that is both added and deleted in one changeset ends up absent. Updated entries are
        /// looked up through the collection's indexer and synchronized in place with the Modified
        /// model.
        /// </summary>
        public static TCollection SyncCollection<TCollection, TItem, TSource>(TCollection collection, Changeset<TSource> changeset, Action<TItem, string, TSource> synchronize, Func<TSource, string> keySelector = null) where TCollection : KeyedConfigurationCollection<TItem>, new() where TItem : IKeyedItem, new() where TSource : class, ICoreKeyedModel
        {
            if (changeset == null)
            {
                return default(TCollection);
            }
            TCollection result = collection;
            if (collection == null)
            {
                result = Activator.CreateInstance<TCollection>();
            }
            collection = result;
            using (IEnumerator<TSource> enumerator = changeset.Added.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TSource added = enumerator.Current;
                    TItem newItem = Activator.CreateInstance<TItem>();
                    string key = ConfigurationSyncHelper.ResolveKey<TSource>(added, keySelector);
                    // Synchronize runs before Add, so the new item is filled from the model and
                    // given the resolved key before it enters the collection.
                    synchronize(newItem, key, added);
                    collection.Add(newItem);
                }
            }
            // Deleted models are used only for their key; their other values are ignored.
            foreach (TSource deleted in changeset.Deleted)
            {
                string deletedKey = ConfigurationSyncHelper.ResolveKey<TSource>(deleted, keySelector);
                ((SynchronizedDictionary<string, TItem>)(object)collection).Remove(deletedKey);
            }
            foreach (UpdatedItem<TSource> updated in changeset.Updated)
            {
                string updatedKey = ConfigurationSyncHelper.ResolveKey<TSource>(updated.Modified, keySelector);
                TItem existing = ((SynchronizedDictionary<string, TItem>)(object)collection)[updatedKey];
                synchronize(existing, updatedKey, updated.Modified);
            }
            return collection;
        }

        /// <summary>
        /// Locates existing items through findItem instead of by key lookup, so the caller decides
        /// how a model matches an item. Unlike the keySelector overload, a null collection becomes
        /// an empty one, and a null or change-free changeset returns that collection rather than
        /// null.
        /// </summary>
        public static TCollection SyncCollection<TCollection, TItem, TSource>(TCollection collection, Changeset<TSource> changeset, Action<TItem, string, TSource> synchronize, Func<TCollection, TSource, TItem> findItem) where TCollection : KeyedConfigurationCollection<TItem>, new() where TItem : IKeyedItem, new() where TSource : class, ICoreKeyedModel
        {
            TCollection result = collection;
            if (collection == null)
            {
                result = Activator.CreateInstance<TCollection>();
            }
            collection = result;
            if (changeset == null || !changeset.HasChanges)
            {
                return collection;
            }
            using (IEnumerator<TSource> enumerator = changeset.Added.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TSource added = enumerator.Current;
                    TItem newItem = Activator.CreateInstance<TItem>();
                    // Keys for added items always come from the model's GetKey, because this
                    // overload has no keySelector.
                    synchronize(newItem, added.GetKey(), added);
                    collection.Add(newItem);
                }
            }
            using (IEnumerator<TSource> enumerator2 = changeset.Deleted.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    TSource deleted = enumerator2.Current;
                    TItem existing = findItem(collection, deleted);
                    // A deleted model with no matching item is skipped. A match is removed under
                    // the found item's own key, which need not equal the model's key.
                    if (existing != null)
                    {
                        ((SynchronizedDictionary<string, TItem>)(object)collection).Remove(existing.GetKey());
                    }
                }
            }
            using (IEnumerator<UpdatedItem<TSource>> enumerator3 = changeset.Updated.GetEnumerator())
            {
                while (enumerator3.MoveNext())
                {
                    UpdatedItem<TSource> updated = enumerator3.Current;
                    TItem existing = findItem(collection, updated.Modified);
                    synchronize(existing, updated.Modified.GetKey(), updated.Modified);
                }
            }
            return collection;
        }

        /// <summary>
        /// Picks the key used to match a model with collection items: the caller's selector when
        /// supplied, otherwise the model's own GetKey.
        /// </summary>
        private static string ResolveKey<TModel>(TModel model, Func<TModel, string> keySelector) where TModel : class, ICoreKeyedModel
        {
            if (keySelector != null)
            {
                return keySelector(model);
            }
            return model.GetKey();
        }

        /// <summary>
        /// Builds a new list that reflects a changeset over items without modifying items. Keys of
        /// deleted and updated models are gathered into a set, items with those keys are dropped,
        /// and then the added and the modified models are appended in that order. Example: items
        /// [a, b, c], Deleted [b], Updated c to c2, Added [d] gives [a, d, c2]. changeset must be
        /// non-null, because its lists are read directly.
        /// </summary>
        public static List<TModel> MergeChangeset<TModel>(IEnumerable<TModel> items, Changeset<TModel> changeset) where TModel : class, ICoreKeyedModel
        {
            HashSet<string> changedKeys = new HashSet<string>(changeset.Deleted.Select(deleted => deleted.GetKey()).Concat(changeset.Updated.Select(updated => updated.Modified.GetKey())));
            // Unchanged items keep their original relative order ahead of everything appended
            // below.
            List<TModel> list = items.Where(item => !changedKeys.Contains(item.GetKey())).ToList();
            foreach (TModel added in changeset.Added)
            {
                list.Add(added);
            }
            foreach (UpdatedItem<TModel> updated in changeset.Updated)
            {
                list.Add(updated.Modified);
            }
            return list;
        }

        /// <summary>
        /// Makes the collection match a full source dictionary by key, returning null when source
        /// is null. Example: collection keys {a, b} and source keys {b, c} give c created and
        /// added, a removed, and b synchronized in place with source[b].
        /// </summary>
        public static TCollection SyncCollection<TCollection, TItem, TSource>(TCollection collection, IDictionary<string, TSource> source, Action<TItem, string, TSource> synchronize) where TCollection : KeyedConfigurationCollection<TItem>, new() where TItem : IKeyedItem, new()
        {
            if (source == null)
            {
                return default(TCollection);
            }
            TCollection result = collection;
            if (collection == null)
            {
                result = Activator.CreateInstance<TCollection>();
            }
            collection = result;
            // These key sets are deferred LINQ queries. Each is evaluated only when its loop below
            // enumerates it, so it sees the collection as changed by the loops before it.
            IEnumerable<string> addedKeys = source.Keys.Except(((SynchronizedDictionary<string, TItem>)(object)collection).Keys);
            IEnumerable<string> removedKeys = ((SynchronizedDictionary<string, TItem>)(object)collection).Keys.Except(source.Keys);
            IEnumerable<string> commonKeys = ((SynchronizedDictionary<string, TItem>)(object)collection).Keys.Intersect(source.Keys);
            using (IEnumerator<string> enumerator = addedKeys.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string key = enumerator.Current;
                    TItem newItem = Activator.CreateInstance<TItem>();
                    // New items are filled from source[key] before being added, as in the
                    // changeset overloads.
                    synchronize(newItem, key, source[key]);
                    collection.Add(newItem);
                }
            }
            using (IEnumerator<string> enumerator2 = removedKeys.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    string removedKey = enumerator2.Current;
                    ((SynchronizedDictionary<string, TItem>)(object)collection).Remove(removedKey);
                }
            }
            using (IEnumerator<string> enumerator3 = commonKeys.GetEnumerator())
            {
                while (enumerator3.MoveNext())
                {
                    string commonKey = enumerator3.Current;
                    TItem existing = ((SynchronizedDictionary<string, TItem>)(object)collection)[commonKey];
                    synchronize(existing, commonKey, source[commonKey]);
                }
            }
            return collection;
        }

        /// <summary>
        /// Applies a changeset where synchronize takes no key and every key comes from the model's
        /// GetKey. There is no null check on changeset, so it must be non-null. A null collection
        /// becomes a new one. The order is the same as in the other changeset overloads: adds, then
        /// deletes, then updates.
        /// </summary>
        public static TCollection SyncCollectionItems<TCollection, TItem, TSource>(TCollection collection, Changeset<TSource> changeset, Action<TItem, TSource> synchronize) where TCollection : KeyedConfigurationCollection<TItem>, new() where TItem : IKeyedItem, new() where TSource : class, ICoreKeyedModel
        {
            TCollection result = collection;
            if (collection == null)
            {
                result = Activator.CreateInstance<TCollection>();
            }
            collection = result;
            using (IEnumerator<TSource> enumerator = changeset.Added.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TSource added = enumerator.Current;
                    TItem newItem = Activator.CreateInstance<TItem>();
                    synchronize(newItem, added);
                    collection.Add(newItem);
                }
            }
            using (IEnumerator<TSource> enumerator2 = changeset.Deleted.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    TSource deleted = enumerator2.Current;
                    ((SynchronizedDictionary<string, TItem>)(object)collection).Remove(deleted.GetKey());
                }
            }
            using (IEnumerator<UpdatedItem<TSource>> enumerator3 = changeset.Updated.GetEnumerator())
            {
                while (enumerator3.MoveNext())
                {
                    UpdatedItem<TSource> updated = enumerator3.Current;
                    // Updated items are found by the modified model's key, so that key has to
                    // match the key the item is stored under.
                    TItem existing = ((SynchronizedDictionary<string, TItem>)(object)collection)[updated.Modified.GetKey()];
                    synchronize(existing, updated.Modified);
                }
            }
            return collection;
        }

        public static ObviNexCollectionRulesSettings SyncObviNexCollectionRules(ObviNexCollectionRulesSettings target, ObviNexCollectionRulesSettings source)
        {
            return ConfigurationSyncHelper.SyncObject<ObviNexCollectionRulesSettings>(target, source, delegate(ObviNexCollectionRulesSettings item, ObviNexCollectionRulesSettings changes)
            {
                item.SynchronizeChanges(changes);
            });
        }

        public static ObviNexCollectionFilter SyncObviNexCollectionFilter(ObviNexCollectionFilter target, ObviNexCollectionFilter source)
        {
            return ConfigurationSyncHelper.SyncObject<ObviNexCollectionFilter>(target, source, delegate(ObviNexCollectionFilter item, ObviNexCollectionFilter changes)
            {
                item.SynchronizeChanges(changes);
            });
        }

        public static CitrixBlackHoleSettings SyncCitrixBlackHoleSettings(CitrixBlackHoleSettings target, CitrixBlackHoleSettings source)
        {
            return ConfigurationSyncHelper.SyncObject<CitrixBlackHoleSettings>(target, source, delegate(CitrixBlackHoleSettings item, CitrixBlackHoleSettings changes)
            {
                item.SynchronizeChanges(changes);
            });
        }

        public static HorizonUagSettings SyncHorizonUagSettings(HorizonUagSettings target, HorizonUagSettings source)
        {
            return ConfigurationSyncHelper.SyncObject<HorizonUagSettings>(target, source, delegate(HorizonUagSettings item, HorizonUagSettings changes)
            {
                item.SynchronizeChanges(changes);
            });
        }
    }
}
