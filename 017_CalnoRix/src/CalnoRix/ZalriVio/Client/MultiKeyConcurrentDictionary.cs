using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Two-level concurrent map: the first key selects an inner dictionary, the second key a value
    /// in it. Inner dictionaries are made on first use.
    /// </summary>
    public class MultiKeyConcurrentDictionary<TKey1, TKey2, TValue> : ConcurrentDictionary<TKey1, ConcurrentDictionary<TKey2, TValue>>
    {
        public TValue GetOrAdd(TKey1 key1, TKey2 key2, Func<TValue> valueFactory)
        {
            return GetValueOrAdd(key1, () => new ConcurrentDictionary<TKey2, TValue>())
                .GetOrAdd(key2, _ => valueFactory());
        }

        public ConcurrentDictionary<TKey2, TValue> GetValueOrAdd(TKey1 key1, Func<ConcurrentDictionary<TKey2, TValue>> innerFactory)
        {
            return GetOrAdd(key1, _ => innerFactory());
        }

    /// A concurrent dictionary keyed by two keys: the first key holds an inner concurrent
    /// dictionary of the values under the second key.
    /// </summary>
    public class MultiKeyConcurrentDictionary<TKey1, TKey2, TValue> : ConcurrentDictionary<TKey1, ConcurrentDictionary<TKey2, TValue>>
    {
        /// <summary>
        /// Returns the inner dictionary of the first key, adding the one the factory makes when
        /// the key is new.
        /// </summary>
        public ConcurrentDictionary<TKey2, TValue> GetValueOrAdd(TKey1 key1, Func<ConcurrentDictionary<TKey2, TValue>> valueFactory)
        {
            return GetOrAdd(key1, k => valueFactory());
        }

        /// <summary>
        /// Returns the value under both keys, adding the one the factory makes when it is new.
        /// </summary>
        public TValue GetOrAdd(TKey1 key1, TKey2 key2, Func<TValue> valueFactory)
        {
            return GetOrAdd(key1, k => new ConcurrentDictionary<TKey2, TValue>())
                .GetOrAdd(key2, k => valueFactory());
        }

        /// <summary>
        /// All values under all keys.
        /// </summary>
        public IEnumerable<TValue> FlatList()
        {
            return Values.SelectMany(inner => inner.Values);
        }
    }
}
