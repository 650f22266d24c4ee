/*
 * Describes a read-only view of a batched change to tree items in a folder collection. It exposes
 * added, updated, combined and removed sets plus an item count. The item type is covariant, so an
 * update of a derived item type fits where the base type is expected.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Configuration;

// ReSharper disable InconsistentNaming

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IReadFolderCollectionUpdate<out TItem>
        where TItem : cuTreeItem
    {
        int ItemsCount { get; }

        IReadOnlyCollection<TItem> AddedItems { get; }

        IReadOnlyCollection<TItem> UpdatedItems { get; }

        IReadOnlyCollection<TItem> AddedOrUpdatedItems { get; }

        IReadOnlyCollection<TItem> RemovedItems { get; }

        bool MatchesTargetCollection<T>(KeyedConfigurationCollection<T> collection) where T : cuTreeItem;
    }
}
