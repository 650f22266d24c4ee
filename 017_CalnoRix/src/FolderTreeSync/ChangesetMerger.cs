/*
 * Merges a requested configuration with the current one, changing and returning the requested
 * object. Single elements go through GetOverriddenModel, which yields null when the current value
 * is null, creates a requested instance when it is missing, and lets a delegate bring it in line
 * with the current one. Keyed collections go through SyncFromDictionary, which makes the requested
 * key set match the current one and then refreshes every shared key. ApplyChangesetByKey and
 * ApplyChangesetByItem instead replay a changeset's Added, Deleted and Updated lists onto a
 * collection in that order, and CollectChanges does the same for a plain list of models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.Configuration;

namespace FolderTreeSync
{
    internal static class ChangesetMerger
    {
        /// <summary>
        /// Returns null when currentConfig is null; otherwise returns requestedConfig, or a new
        /// element if it was null, after SynchronizeChanges has applied the current values to it.
        /// The null-conditional call never skips here, since GetOverriddenModel has already
        /// replaced a null requested element.
        /// </summary>
        public static ProxySettingsConfigElement MergeProxySettings(
            ProxySettingsConfigElement requestedConfig,
            ProxySettingsConfigElement currentConfig) => GetOverriddenModel(requestedConfig, currentConfig,
            (requested, current) => requested?.SynchronizeChanges(current));

        public static cuHypervisorAttributes MergeHypervisorAttributes(
            cuHypervisorAttributes requestedConfig,
            cuHypervisorAttributes currentConfig) => GetOverriddenModel(requestedConfig, currentConfig,
            (requested, current) => requested?.SynchronizeChanges(current));

        /// <summary>
        /// The key argument of the mapping is ignored: SyncFromDictionary has already matched each
        /// element by key, and SynchronizeChanges then brings both added and kept entries in line
        /// with the current ones.
        /// </summary>
        public static KeyedConfigurationCollection<HypervisorConnectViaSettings> MergeHypervisorConnectSettings(
            KeyedConfigurationCollection<HypervisorConnectViaSettings> requestedConfig,
            KeyedConfigurationCollection<HypervisorConnectViaSettings> currentConfig) =>
            SyncFromDictionary(requestedConfig, currentConfig, (requestedItem,
                _, cfgElement) => requestedItem.SynchronizeChanges(cfgElement));

        /// <summary>
        /// Unlike the other collection merges, only KeyChainId is copied from the current element.
        /// A newly added entry therefore starts as a default element with just that field set, and
        /// other fields of a kept entry stay as requested.
        /// </summary>
        public static KeyedConfigurationCollection<AzureKeyChainIdItem> MergeKeyChainItems(
            KeyedConfigurationCollection<AzureKeyChainIdItem> requestedCollection,
            KeyedConfigurationCollection<AzureKeyChainIdItem> currentCollection) => SyncFromDictionary(requestedCollection, currentCollection,
            (requestedItem, _, configElement) => { requestedItem.KeyChainId = configElement.KeyChainId; });

        public static KeyedConfigurationCollection<ViewPresetName> MergeViewPresets(
            KeyedConfigurationCollection<ViewPresetName> requestedCollection,
            KeyedConfigurationCollection<ViewPresetName> currentCollection) =>
            SyncFromDictionary(requestedCollection, currentCollection, (requestedItem, _, configElement) =>
                requestedItem?.SynchronizeChanges(configElement));

        public static FolderSyncSettings MergeFolderSyncSettings(
            FolderSyncSettings requestedConfig,
            FolderSyncSettings currentConfig) => GetOverriddenModel(requestedConfig, currentConfig,
            (requested, current) => requested?.SynchronizeChanges(current));

        public static KeyedConfigurationCollection<FolderSyncExclusion> MergeFolderSyncExclusions(
            KeyedConfigurationCollection<FolderSyncExclusion> requestedConfig,
            KeyedConfigurationCollection<FolderSyncExclusion> currentConfig) => SyncFromDictionary(requestedConfig, currentConfig,
            (requestedItem, _, cfgElement) => requestedItem.SynchronizeChanges(cfgElement));

        public static AzureCollectingRulesSettings MergeAzureCollectingRules(
            AzureCollectingRulesSettings requestedConfig,
            AzureCollectingRulesSettings currentConfig) => GetOverriddenModel(requestedConfig, currentConfig,
            (requested, current) => requested?.SynchronizeChanges(current));

        public static KeyedConfigurationCollection<AzureCollectingRulesRegion> MergeAzureCollectingRegions(
            KeyedConfigurationCollection<AzureCollectingRulesRegion> requestedConfig,
            KeyedConfigurationCollection<AzureCollectingRulesRegion> currentConfig) => SyncFromDictionary(requestedConfig, currentConfig,
            (requested, _, configurationElement) => requested.SynchronizeChanges(configurationElement));

        public static KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath>
            MergeAzureExcludedResourceGroups(
                KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> requestedConfig,
                KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> currentConfig) =>
            SyncFromDictionary(requestedConfig, currentConfig,
                (requested, _, configurationElement) => requested.SynchronizeChanges(configurationElement));

        public static ObviNexCollectionRulesSettings MergeObviNexRules(
            ObviNexCollectionRulesSettings requestedConfig,
            ObviNexCollectionRulesSettings currentConfig) => GetOverriddenModel(requestedConfig, currentConfig,
            (requested, current) => requested?.SynchronizeChanges(current));

        public static ObviNexCollectionFilter MergeObviNexFilter(
            ObviNexCollectionFilter requestedConfig,
            ObviNexCollectionFilter currentConfig) => GetOverriddenModel(requestedConfig, currentConfig,
            (requested, current) => requested?.SynchronizeChanges(current));

        public static CitrixBlackHoleSettings MergeBlackHoleSettings(
            CitrixBlackHoleSettings requestedConfig,
            CitrixBlackHoleSettings currentConfig) => GetOverriddenModel(requestedConfig, currentConfig,
            (requested, current) => requested?.SynchronizeChanges(current));

        public static HorizonUagSettings MergeHorizonUagSettings(
            HorizonUagSettings requestedConfig,
            HorizonUagSettings currentConfig) => GetOverriddenModel(requestedConfig, currentConfig,
            (requested, current) => requested?.SynchronizeChanges(current));


        /// <summary>
        /// Forwards to the general overload with the collection type fixed to
        /// KeyedConfigurationCollection, so callers name only the element and value types.
        /// </summary>
        public static KeyedConfigurationCollection<TConfigurationElement> SyncFromDictionary<TConfigurationElement, TKeyedItemValue>(
            KeyedConfigurationCollection<TConfigurationElement> requestedCollection,
            IDictionary<string, TKeyedItemValue> currentCollection,
            Action<TConfigurationElement, string, TKeyedItemValue> keyToConfigurationElementMapping)
            where TConfigurationElement : IKeyedItem, new()
        {
            return SyncFromDictionary<KeyedConfigurationCollection<TConfigurationElement>, TConfigurationElement, TKeyedItemValue>(
                requestedCollection, currentCollection, keyToConfigurationElementMapping);
        }

        /// <summary>
        /// Returns null when the current dictionary is null, and the Merge methods return that as
        /// is. Otherwise the requested collection ends up holding exactly the current keys, and the
        /// mapping receives the element, its key and the current value. Example: requested {a, b}
        /// and current {b, c} gives c added and mapped, a removed, then b and c mapped; c is mapped
        /// twice, so the delegate has to be safe to repeat.
        /// </summary>
        public static TCollection SyncFromDictionary<TCollection, TConfigurationElement, TKeyedItemValue>(
            TCollection requestedCollection,
            IDictionary<string, TKeyedItemValue> currentCollection,
            Action<TConfigurationElement, string, TKeyedItemValue> keyToConfigurationElementMapping)
            where TCollection : KeyedConfigurationCollection<TConfigurationElement>, new()
            where TConfigurationElement : IKeyedItem, new()
        {
            if (currentCollection == null)
            {
                return default;
            }

            // A missing requested collection starts empty, so every current key is then added.
            requestedCollection = requestedCollection ?? new TCollection();

            //Check for added items
            var addedItems = currentCollection.Keys.Except(requestedCollection.Keys);
            foreach (var addedKey in addedItems)
            {
                var confekt = new TConfigurationElement();
                keyToConfigurationElementMapping(confekt, addedKey, currentCollection[addedKey]);
                requestedCollection.Add(confekt);
            }

            //Check for deleted items
            //No need to update the order. Just delete entry
            var deletedItems = requestedCollection.Keys.Except(currentCollection.Keys);
            // Runs after the adds; keys just added come from current, so Except never selects them
            // for removal.
            foreach (var deletedItem in deletedItems)
            {
                requestedCollection.Remove(deletedItem);
            }

            //Check for updated Items
            var updateItems = requestedCollection.Keys.Intersect(currentCollection.Keys);
            // The intersection includes keys added above, so those elements pass through the
            // mapping a second time.
            foreach (var updatedItem in updateItems)
            {
                var requestedItem = requestedCollection[updatedItem];
                keyToConfigurationElementMapping(requestedItem, updatedItem, currentCollection[updatedItem]);
            }

            return requestedCollection;
        }

        /// <summary>
        /// Replays a changeset with keys taken from keyGenerator when one is given, otherwise from
        /// each model's GetKey. A null changeset returns null rather than the collection, unlike
        /// the itemFetcher overload. Updates find their element by the key of the Modified model,
        /// so a change that alters the key looks up the new key, not the old one.
        /// </summary>
        public static TCollection ApplyChangesetByKey<TCollection, TConfigurationElement, TModel>(
            TCollection requestedCollection,
            Changeset<TModel> changeSet,
            Action<TConfigurationElement, string, TModel> keyedItemUpdate,
            Func<TModel, string> keyGenerator = null)
            where TCollection : KeyedConfigurationCollection<TConfigurationElement>, new()
            where TConfigurationElement : IKeyedItem, new()
            where TModel : class, ICoreKeyedModel
        {
            if (changeSet == null)
            {
                return null;
            }

            requestedCollection = requestedCollection ?? new TCollection();

            // Each added model becomes a new element, filled by keyedItemUpdate with the same key
            // that deletes and updates use.
            foreach (var item in changeSet.Added)
            {
                var confekt = new TConfigurationElement();
                var key = GetKeyFromModel(item, keyGenerator);
                keyedItemUpdate(confekt, key, item);
                requestedCollection.Add(confekt);
            }

            //Check for deleted items
            //No need to update the order. Just delete entry
            foreach (var item in changeSet.Deleted)
            {
                var key = GetKeyFromModel(item, keyGenerator);
                requestedCollection.Remove(key);
            }

            //Check for updated Items
            foreach (var item in changeSet.Updated)
            {
                var i = GetKeyFromModel(item.Modified, keyGenerator);
                var confekt = requestedCollection[i];
                keyedItemUpdate(confekt, i, item.Modified);
            }

            return requestedCollection;

        }

        /// <summary>
        /// Overload in which itemFetcher locates the element that matches a model instead of a
        /// direct key lookup. The requested collection, or a new empty one, is returned even when
        /// the changeset is null or reports no changes, so this overload never returns null.
        /// </summary>
        public static TCollection ApplyChangesetByKey<TCollection, TConfigurationElement, TModel>(
            TCollection requestedCollection,
            Changeset<TModel> changeSet,
            Action<TConfigurationElement, string, TModel> keyedItemUpdate,
            Func<TCollection, TModel, TConfigurationElement> itemFetcher)
            where TCollection : KeyedConfigurationCollection<TConfigurationElement>, new()
            where TConfigurationElement : IKeyedItem, new()
            where TModel : class, ICoreKeyedModel
        {
            requestedCollection = requestedCollection ?? new TCollection();

            if (changeSet == null || !changeSet.HasChanges)
            {
                return requestedCollection;
            }

            foreach (var item in changeSet.Added)
            {
                var confekt = new TConfigurationElement();
                keyedItemUpdate(confekt, item.GetKey(), item);
                requestedCollection.Add(confekt);
            }

            //Check for deleted items
            //No need to update the order. Just delete entry
            foreach (var item in changeSet.Deleted)
            {
                // Removal uses the found element's own key; a deleted model with no matching
                // element is skipped.
                var confekt = itemFetcher(requestedCollection, item);
                if (confekt != null)
                {
                    requestedCollection.Remove(confekt.GetKey());
                }
            }

            //Check for updated Items
            foreach (var item in changeSet.Updated)
            {
                var confekt = itemFetcher(requestedCollection, item.Modified);
                keyedItemUpdate(confekt, item.Modified.GetKey(), item.Modified);
            }

            return requestedCollection;

        }

        /// <summary>
        /// Like ApplyChangesetByKey, but the update delegate takes no key. Deletes and updates
        /// locate elements by the model's GetKey, and Updated uses the key of the Modified model.
        /// </summary>
        public static TCollection ApplyChangesetByItem<TCollection, TConfigurationElement, TModel>(
            TCollection requestedCollection,
            Changeset<TModel> changeSet,
            Action<TConfigurationElement, TModel> keyedItemUpdate)
            where TCollection : KeyedConfigurationCollection<TConfigurationElement>, new()
            where TConfigurationElement : IKeyedItem, new()
            where TModel : class, ICoreKeyedModel
        {
            requestedCollection = requestedCollection ?? new TCollection();

            foreach (var item in changeSet.Added)
            {
                var confekt = new TConfigurationElement();
                keyedItemUpdate(confekt, item);
                requestedCollection.Add(confekt);
            }

            //Check for deleted items
            //No need to update the order. Just delete entry
            foreach (var item in changeSet.Deleted)
            {
                requestedCollection.Remove(item.GetKey());
            }

            //Check for updated Items
            foreach (var item in changeSet.Updated)
            {
                var confekt = requestedCollection[item.Modified.GetKey()];
                keyedItemUpdate(confekt, item.Modified);
            }

            return requestedCollection;
        }

        /// <summary>
        /// A supplied keyGenerator takes precedence over the model's own GetKey.
        /// </summary>
        private static string GetKeyFromModel<TModel>(TModel item, Func<TModel, string> keyGenerator)
            where TModel : class, ICoreKeyedModel
        {
            return keyGenerator != null ? keyGenerator(item) : item.GetKey();
        }

        /// <summary>
        /// Builds a new list and leaves the input sequence unchanged. Requested models whose key
        /// appears neither in Deleted nor on the Modified side of Updated are kept in order, then
        /// Added and then the modified models are appended. Example: requested [A, B, C] with B
        /// deleted, A updated to A2 and D added gives [C, D, A2], so updated models move to the
        /// end.
        /// </summary>
        public static List<TModel> CollectChanges<TModel>(
            IEnumerable<TModel> requestedCollection,
            Changeset<TModel> changeSet) where TModel : class, ICoreKeyedModel
        {
            var merged = requestedCollection.Where(requested => !changeSet.Deleted.Select(x=>x.GetKey()).Contains(requested.GetKey()) && !changeSet.Updated.Select(upd => upd.Modified.GetKey()).Contains(requested.GetKey())).ToList();
            foreach (var model in changeSet.Added)
            {
                merged.Add(model);
            }

            foreach (var model in changeSet.Updated)
            {
                merged.Add(model.Modified);
            }

            return merged;
        }


        /// <summary>
        /// Returns null when current is null, so an absent current value clears the merged result.
        /// Otherwise the requested element, or a new one when it is null, is passed with current to
        /// the override delegate and then returned.
        /// </summary>
        private static TConfigurationElement GetOverriddenModel<TConfigurationElement>(
            TConfigurationElement requestedConfig,
            TConfigurationElement currentConfig,
            Action<TConfigurationElement, TConfigurationElement> configurationElementOverride)
            where TConfigurationElement : class, new()
        {
            var requested = requestedConfig;
            var current = currentConfig;
            if (current == null)
            {
                return default;
            }
            requested = requested ?? new TConfigurationElement();

            configurationElementOverride(requested, current);

            return requested;
        }
    }
}
