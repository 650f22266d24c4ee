namespace System.Collections.Generic
{
    /// <summary>
    /// Adds a sequence to any collection (lists, sets, dictionaries of pairs) in its order.
    /// </summary>
    public static class ICollectionExtensions
    {
        public static void AddMany<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
                collection.Add(item);
        }

        /// <summary>
        /// Adds the given items in their order, skipping the null ones.
        /// </summary>
        public static void AddNonNullItems<T>(this ICollection<T> collection, params T[] items) where T : class
        {
            foreach (T item in items)
                if (item != null)
                    collection.Add(item);
        }
    }
}
