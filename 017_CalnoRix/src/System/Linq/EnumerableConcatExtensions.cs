using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// Joins a sequence's items into one text, as the audit and role descriptions show lists.
    /// </summary>
    public static class EnumerableConcatExtensions
    {
        public static string ConcatToString<T>(this IEnumerable<T> items, string separator)
        {
            return string.Join(separator, items);
        }
    }
}
