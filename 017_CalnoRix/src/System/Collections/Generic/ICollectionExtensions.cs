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
    }
}
