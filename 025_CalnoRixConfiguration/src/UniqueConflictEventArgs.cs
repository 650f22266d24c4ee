/*
 * Builds event data for a uniqueness conflict. The constructor copies the restriction id and wraps
 * each non-disposed conflicting item with that id. It then sorts the items so that OldestItem can
 * read the first entry.
 */
using CalnoRix.Configuration.Communicaton;
using System;
using System.Collections.Generic;

namespace CalnoRix.Configuration
{
    public class UniqueConflictEventArgs : EventArgs
    {
        public UniqueConflictEventArgs(ElementsUniqueConfict conflict)
        {
            RestrictionName = conflict.RestrictionId;
            ConflictItems = new List<ConfigurationConflictItem>();
            foreach (var item in conflict.Items)
            {
                // Disposed items are skipped, so Count can be lower than the conflict's item count
                // and may be zero.
                if (!item.IsDisposed)
                {
                    ConflictItems.Add(new ConfigurationConflictItem(item, conflict.RestrictionId));
                }
            }
            Sort();
        }

        private List<ConfigurationConflictItem> _conflictItems;
        public List<ConfigurationConflictItem> ConflictItems
        {
            get { return _conflictItems; }
            private set { _conflictItems = value; }
        }
        public int Count
        {
            get { return ConflictItems.Count; }
        }
        public void Sort()
        {
            ConflictItems.Sort((l, r) =>
            {
                // When one item's version is 0 or below and the other's is positive, the first
                // sorts first; otherwise items are in ascending version order, so versions 5, 0, 3
                // sort to 0, 3, 5.
                if ((l.LastUpdateVersion <= 0 && r.LastUpdateVersion > 0))
                    return -1;
                else
                    return l.LastUpdateVersion.CompareTo(r.LastUpdateVersion);
            });
        }
        public ConfigurationConflictItem OldestItem
        {
            get
            {
                // Returns null for an empty list instead of throwing; after Sort, index 0 holds
                // the lowest version.
                if (ConflictItems.Count == 0)
                    return null;
                return ConflictItems[0];
            }
        }
        private string _restrictionName;
        public string RestrictionName
        {
            get { return _restrictionName; }
            private set { _restrictionName = value; }
        }
    }
}
