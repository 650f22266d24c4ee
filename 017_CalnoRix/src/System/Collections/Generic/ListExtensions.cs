namespace System.Collections.Generic
{
    /// <summary>
    /// List's ForEach for any sequence (arrays, lists behind interfaces, dictionaries of pairs):
    /// runs the action on each item in its order at once, then hands the sequence back so that
    /// callers can go on with it.
    /// </summary>
    public static class ListExtensions
    {
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
            return source;
        }

        /// <summary>
        /// Brings target in line with source: a source item that matches a target item is updated,
        /// one that matches none is added, and a target item that no source item matches is removed.
        /// </summary>
        public static void SyncLists<TSource, TTarget>(IEnumerable<TSource> source, IEnumerable<TTarget> target,
            Func<TSource, TTarget, bool> match, Action<TSource> add, Action<TTarget> remove, Action<TSource> update)
        {
            var sourceItems = new List<TSource>(source);
            var targetItems = new List<TTarget>(target);
            foreach (var item in sourceItems)
            {
                if (targetItems.Exists(t => match(item, t)))
                    update(item);
                else
                    add(item);
            }
            foreach (var item in targetItems)
            {
                if (!sourceItems.Exists(s => match(s, item)))
                    remove(item);
            }
        }
    }
}
