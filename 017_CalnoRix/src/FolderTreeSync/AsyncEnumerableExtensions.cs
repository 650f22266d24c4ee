/*
 * Extension that awaits an async projection of every element of a sequence.
 */
namespace FolderTreeSync
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    internal static class AsyncEnumerableExtensions
    {
        public static async Task<IReadOnlyCollection<TResult>> SelectAllAsync<T, TResult>(this IEnumerable<T> source, Func<T, Task<TResult>> selector)
        {
            // WhenAll enumerates the sequence and starts every task before awaiting; results keep
            // source order, and any failed task faults the whole call.
            return await Task.WhenAll(source.Select(selector));
        }
    }
}
