using System.Linq;

namespace XenDesktopMonitor.Internal
{
    internal static class QueryableExtensions
    {
        /// <summary>
        /// Returns true if and only if the source sequence contains any elements
        /// </summary>
        /// <typeparam name="T">The type of the elements in the source sequence.</typeparam>
        /// <param name="queryable">The queryable to check.</param>
        /// <returns>True, if the query results in at least one element, or false otherwise.</returns>
        public static bool HasData<T>(this IQueryable<T> queryable)
        {
            // Take(1) lets the service stop after one row instead of counting the whole entity
            // set.
            return queryable.Take(1).Count() > 0;
        }
    }
}
