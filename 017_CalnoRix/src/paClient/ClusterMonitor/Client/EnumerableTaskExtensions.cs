/*
 * Runs an async selector over a sequence and collects all the results at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace paClient.ClusterMonitor.Client
{
    internal static class EnumerableTaskExtensions
    {
		public static async Task<IReadOnlyCollection<TResult>> SelectAsync<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, Task<TResult>> selector)
		{
			// Task.WhenAll starts every selector call at once with no limit on concurrency.
			// Results keep the source order, and a failure in any item faults the whole task.
			return await Task.WhenAll<TResult>(from x in source
			select selector(x));
		}
	}
}
