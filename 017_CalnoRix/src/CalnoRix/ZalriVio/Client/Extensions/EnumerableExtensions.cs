/*
 * Adds LINQ-style helpers: MinBy returns the element with the smallest key, DistinctBy lazily
 * keeps the first element per key, and Random picks one element using a shared generator guarded
 * by a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Extensions
{
    public static class EnumerableExtensions
    {
        private static readonly Random RandomGenerator = new Random();
        public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
        {
            // A null comparer falls back to Comparer<TKey>.Default in the full overload.
            return source.MinBy(selector, null);
        }
        
        public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer)
        {
            if (source == null) throw new ArgumentNullException("source");

            if (selector == null) throw new ArgumentNullException("selector");

            comparer = comparer ?? Comparer<TKey>.Default;

            using (var sourceIterator = source.GetEnumerator())
            {
                if (!sourceIterator.MoveNext())
                {
                    throw new InvalidOperationException("Sequence contains no elements");
                }

                var min = sourceIterator.Current;
                var minKey = selector(min);

                while (sourceIterator.MoveNext())
                {
                    var candidate = sourceIterator.Current;
                    var candidateProjected = selector(candidate);

                    // The strict less-than keeps the earliest element on ties; for keys 3, 1, 1
                    // the second element is returned, not the third.
                    if (comparer.Compare(candidateProjected, minKey) < 0)
                    {
                        min = candidate;
                        minKey = candidateProjected;
                    }
                }

                return min;
            }
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var seenKeys = new HashSet<TKey>();
            // The set is captured by the lazy Where, so it fills during enumeration; enumerating
            // the same result a second time yields nothing because every key is already present.
            return source.Where(element => seenKeys.Add(keySelector(element)));
        }
        
        /// <summary>
        /// Random thread-safe implementation
        /// </summary>
        public static TSource Random<TSource>(this IReadOnlyList<TSource> source)
        {
            if (!source.Any())
                throw new InvalidOperationException("Can not pick random item from empty collection");
            
            // System.Random is not thread-safe and this instance is static and shared, so every
            // call locks it; Next(Count) returns an index from 0 to Count - 1.
            lock (RandomGenerator)
            {
                return source[RandomGenerator.Next(source.Count)];
            }
        }
    }
}
