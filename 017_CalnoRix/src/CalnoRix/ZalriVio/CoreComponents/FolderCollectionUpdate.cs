/*
 * Stages additions, updates and removals against a keyed configuration collection and leaves it
 * untouched until ApplyChanges. The constructor snapshots the target's items by key into allItems.
 * AddItem, UpdateItem and RemoveItem edit that snapshot and move each key between the added,
 * updated and removed sets, which never hold the same key at once. ApplyChanges writes the staged
 * state back: new keys are added, existing keys get their recorded update actions replayed, and
 * removed keys are deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class FolderCollectionUpdate<TItem> : FolderCollectionBase<TItem>, IReadFolderCollectionUpdate<TItem>, ITreeItemUpdater<TItem>
        where TItem : cuTreeItem
    {
        private readonly KeyedConfigurationCollection<TItem> targetCollection;
        private readonly Dictionary<string, TItem> addedItems = new Dictionary<string, TItem>();
        private readonly Dictionary<string, TItem> updatedItems = new Dictionary<string, TItem>();
        private readonly Dictionary<string, TItem> removedItems = new Dictionary<string, TItem>();
        private readonly Dictionary<string, TItem> allItems;
        /// <summary>
        /// Holds, per key, every update action applied to the staged clone, so ApplyChanges can run
        /// the same edits on the target's own instance.
        /// </summary>
        private readonly Dictionary<string, Action<TItem>> itemsUpdateActions = new Dictionary<string, Action<TItem>>();

        public FolderCollectionUpdate(KeyedConfigurationCollection<TItem> targetCollection)
        {
            this.targetCollection = targetCollection;
            // A null target leaves the snapshot empty and makes ApplyChanges throw. Two target
            // items with the same key make ToDictionary throw ArgumentException.
            allItems = targetCollection?.Values.ToDictionary(c => c.GetKey()) ?? new Dictionary<string, TItem>();
        }

        public int ItemsCount => allItems.Count;

        /// <summary>
        /// These properties build a new list on every read, so later staging does not change a list
        /// a caller already holds.
        /// </summary>
        public IReadOnlyCollection<TItem> AddedItems => addedItems.Values.ToList();
        public IReadOnlyCollection<TItem> UpdatedItems => updatedItems.Values.ToList();
        public IReadOnlyCollection<TItem> AddedOrUpdatedItems => AddedItems.Concat(UpdatedItems).ToList();
        public IReadOnlyCollection<TItem> RemovedItems => removedItems.Values.ToList();
        public IReadOnlyCollection<TItem> CurrentItems => allItems.Values.ToList();

        public void AddItem(TItem item)
        {
            var key = item.GetKey();
            allItems[key] = item;
            addedItems[key] = item;
            updatedItems.Remove(key);
            removedItems.Remove(key);
        }

        public void UpdateItem(cuTreeItem item, Action<TItem> updateAction)
        {
            Action<TItem> action = c => updateAction(c);

            var key = item.GetKey();
            // A key not in the snapshot is neither staged nor recorded. The action runs directly
            // on the passed item, and the cast throws if that item is not a TItem.
            if (!TryGetItem(key, out var preUpdatedItem))
            {
                action((TItem)item);
                return;
            }

            // Only the first update of a key clones the item, so the target's instance stays
            // unchanged until ApplyChanges. Later updates reuse the same clone.
            if (!updatedItems.ContainsKey(key))
            {
                preUpdatedItem = ConfigManager.CloneElement(preUpdatedItem);
                updatedItems.Add(key, preUpdatedItem);
                allItems[key] = preUpdatedItem;
            }

            action(preUpdatedItem);

            if (itemsUpdateActions.TryGetValue(key, out var itemUpdateActions))
            {
                // Appending builds a multicast delegate, so after two updates on one key
                // ApplyChanges runs both, in the order they were staged.
                itemsUpdateActions[key] = itemUpdateActions + action;
            }
            else
            {
                itemsUpdateActions.Add(key, action);
            }

            // An item that was added and then updated moves to the updated set. Its key is not in
            // the target, so ApplyChanges adds the clone.
            addedItems.Remove(key);
        }

        public void RemoveItem(TItem item)
        {
            var key = item.GetKey();
            if (!allItems.TryGetValue(key, out var removedItem))
            {
                return;
            }
            allItems.Remove(key);

            addedItems.Remove(key);
            updatedItems.Remove(key);
            removedItems[key] = removedItem;
        }

        public bool TryGetItem(string key, out TItem item)
        {
            return allItems.TryGetValue(key, out item);
        }

        public void ClearItems()
        {
            // ToList copies the values first because RemoveItem deletes from allItems during the
            // loop.
            foreach (var item in allItems.Values.ToList())
            {
                RemoveItem(item);
            }
        }

        public void ApplyChanges()
        {
            if (targetCollection == null)
            {
                throw new InvalidOperationException("Target collection was not initialized");
            }

            foreach (var item in AddedOrUpdatedItems)
            {
                // For example, AddItem with a key already in the target records no action, so this
                // branch throws below.
                if (targetCollection.TryGetValue(item.GetKey(), out var pre))
                {
                    if (!itemsUpdateActions.TryGetValue(item.GetKey(), out var action))
                    {
                        throw new InvalidOperationException("Item is neither added nor updated: " + item.GetKey());
                    }
                    action(pre);
                }
                else
                {
                    targetCollection.Add(item);
                }
            }

            foreach (var item in removedItems.Values)
            {
                targetCollection.Remove(item.GetKey());
            }
        }

        public bool MatchesTargetCollection<T>(KeyedConfigurationCollection<T> collection) where T : cuTreeItem
        {
            return ReferenceEquals(targetCollection, collection);
        }
    }
}
