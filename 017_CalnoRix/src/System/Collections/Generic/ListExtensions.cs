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
    }
}
