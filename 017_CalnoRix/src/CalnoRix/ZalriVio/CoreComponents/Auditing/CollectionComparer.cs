/*
 * Splits the difference between two collections into added, modified and removed lists, matching
 * items by a caller-supplied key and treating a key match whose items differ under their own
 * Equals as a modification.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace CalnoRix.ZalriVio.CoreComponents.Auditing
{
    public static class CollectionComparer<TCollectionItem>
    {
        /// <summary>
        /// Compares two collections, returning the added, modified, and removed items using the key identifier
        /// </summary>
        public static (List<TCollectionItem> Added, List<TCollectionItem> Modified, List<TCollectionItem> Removed)
            CompareCollections(ICollection<TCollectionItem> originalCollection,
                ICollection<TCollectionItem> modifiedCollection, Func<TCollectionItem, object> keySelector)
        {
            var equalityComparer = new CustomEqualityComparer<TCollectionItem>(keySelector);
            // Except yields distinct items by key, so two new items that share a key appear only
            // once.
            var addedItems = modifiedCollection.Except(originalCollection, equalityComparer).ToList();
            var modifiedItems = new List<TCollectionItem>();
            foreach (var originalItem in originalCollection)
            {
                var originalItemKey = keySelector(originalItem);
                var modifiedItem = modifiedCollection.FirstOrDefault(x => originalItemKey.Equals(keySelector(x)));
                if (modifiedItem == null)
                    continue;
                // For example, keyed by letter, original {A1,B1} and modified {B2,C1} give Added
                // [C1], Modified [B2], Removed [A1].
                if (!modifiedItem.Equals(originalItem))
                    modifiedItems.Add(modifiedItem);
            }

            var removedItems = originalCollection.Except(modifiedCollection, equalityComparer).ToList();
            return (addedItems, modifiedItems, removedItems);
        }
    }
}
