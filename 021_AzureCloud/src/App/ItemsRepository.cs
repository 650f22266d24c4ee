using System;
using System.Collections.Generic;
using System.Linq;
using AzureCloud.API.Models;
using AzureCloud.API.Models.ManagedDisks;
using AzureCloud.API.Models.Usages;
using AzureCloud.API.Utils;

namespace App
{
    /// <summary>
    /// The items the accessor has reported, by id (compared without regard to case). A refresh
    /// marks every item it delivers, so the items of a type it did not deliver again can be swept.
    /// Not thread-safe: the accessor uses it under its refresh lock.
    /// </summary>
    internal sealed class ItemsRepository
    {
        private readonly Dictionary<string, AzureBaseDataItem> _items = new Dictionary<string, AzureBaseDataItem>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _marked = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public void Clear()
        {
            _items.Clear();
            _marked.Clear();
        }

        public void ResetMarks() => _marked.Clear();

        /// <summary>
        /// Stores and marks the item; false when an item of its id was known, which it replaces.
        /// </summary>
        public bool TryAddItem(AzureBaseDataItem item)
        {
            var isNew = !_items.ContainsKey(item.Id);
            _items[item.Id] = item;
            _marked.Add(item.Id);
            return isNew;
        }

        /// <summary>
        /// Removes and returns the items of this type (within this ListScope, when one is given)
        /// that the refresh did not mark.
        /// </summary>
        public IEnumerable<AzureBaseDataItem> RemovedUnmarkedItems(string type, string scope)
        {
            var removed = _items.Values
                .Where(i => string.Equals(i.Type, type, StringComparison.OrdinalIgnoreCase) && !_marked.Contains(i.Id) &&
                            (scope == null || string.Equals(ListScope(i), scope, StringComparison.OrdinalIgnoreCase)))
                .ToList();
            removed.ForEach(i => _items.Remove(i.Id));
            return removed;
        }

        /// <summary>
        /// The list an item is swept within: a quota's subscription and region (its id,
        /// "s1/westeurope/cores", names no subscription path), another item's subscription, and
        /// null for the subscriptions (or tenants) themselves, which are swept across all.
        /// </summary>
        public static string ListScope(AzureBaseDataItem item)
        {
            if (item is Usage usage)
                return usage.SubscriptionId + "/" + usage.Location;
            var subscriptionId = item.Id.ExtractSubscriptionIdFromAzureId();
            return subscriptionId != null && item.Id.TrimEnd('/').Length > ("/subscriptions/" + subscriptionId).Length ? subscriptionId : null;
        }

        /// <summary>Removes and returns the items found under the parent id (their ids start with its path).</summary>
        public IEnumerable<AzureBaseDataItem> RemovedByParentId(string parentId)
        {
            // A top-level source item (tenants, the Resource Graph query) has an empty parent id:
            // the prefix would be "/" alone, under which every item lies, so nothing is removed.
            var prefix = parentId.TrimEnd('/') + "/";
            if (prefix == "/")
                return Enumerable.Empty<AzureBaseDataItem>();
            var removed = _items.Values
                .Where(i => i.Id != null && i.Id.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .ToList();
            removed.ForEach(i =>
            {
                _items.Remove(i.Id);
                _marked.Remove(i.Id);
            });
            return removed;
        }

        public bool TryGetAzureDataItemForCostUpdate(string id, out AzureBaseDataItem item) => _items.TryGetValue(id, out item);

        public bool TryGetManagedDisk(string id, out ManagedDisk managedDisk)
        {
            managedDisk = id != null && _items.TryGetValue(id, out var item) ? item as ManagedDisk : null;
            return managedDisk != null;
        }
    }
}
