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

        public IEnumerable<TValue> FlatList()
        {
            return Values.SelectMany(inner => inner.Values);
        }
    }
}
