/*
 * Holds the outcome of a sync as three lists: new, deleted and existing items. A result of another
 * element type can be merged in by converting each of its items.
 */
using System.Collections.Generic;

namespace XenServerAccessor
{
    public class SyncResult<T>
    {
        public List<T> NewItems { get; set; }
        public List<T> DeletedItems { get; set; }
        public List<T> ExistingItems { get; set; }
        public delegate TRet Converter<TArg, TRet>(TArg arg);

        /// <summary>
        /// The lists start empty, so callers can add to them without checking for null.
        /// </summary>
        public SyncResult()
        {
            NewItems = new List<T>();
            DeletedItems = new List<T>();
            ExistingItems = new List<T>();
        }

        /// <summary>
        /// Appends to the existing lists instead of replacing them. Each list of other is converted
        /// item by item, in order, and added to the matching list here.
        /// </summary>
        public void AddSyncResult<S>(SyncResult<S> other, Converter<S, T> convert)
        {
            foreach (var item in other.NewItems)
            {
                NewItems.Add(convert(item));
            }

            foreach (var item in other.DeletedItems)
            {
                DeletedItems.Add(convert(item));
            }

            foreach (var item in other.ExistingItems)
            {
                ExistingItems.Add(convert(item));
            }
        }
    }
}
