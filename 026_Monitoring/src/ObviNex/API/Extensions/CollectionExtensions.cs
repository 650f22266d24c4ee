/*
 * Collection helpers: Chunk splits a read-only collection into consecutive lists of a fixed size,
 * and Merge copies into a dictionary only those entries whose keys it does not already have.
 */
using System;
using System.Collections.Generic;

namespace ObviNex.API.Extensions
{
    public static class CollectionExtensions
    {
        public static List<List<T>> Chunk<T>(this IReadOnlyCollection<T> source, int chunkSize)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (chunkSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(chunkSize));
            }
            var result = new List<List<T>>();
            var currentChunk = new List<T>(chunkSize);
            foreach (var item in source)
            {
                currentChunk.Add(item);
                // Example: five items with chunkSize 2 give [a,b] and [c,d] here, and [e] is added
                // after the loop. An empty source gives an empty result.
                if (currentChunk.Count == chunkSize)
                {
                    result.Add(currentChunk);
                    currentChunk = new List<T>(chunkSize);
                }
            }
            if (currentChunk.Count > 0)
            {
                result.Add(currentChunk);
            }
            return result;
        }

        public static void Merge<TKey, TEntity>(this Dictionary<TKey, TEntity> target, Dictionary<TKey, TEntity> source)
        {
            foreach (var item in source)
            {
                // Values already in the target win, and duplicate keys from the source are skipped
                // instead of overwriting or throwing.
                if (!target.ContainsKey(item.Key))
                {
                    target.Add(item.Key, item.Value);
                }
            }
        }
    }
}
