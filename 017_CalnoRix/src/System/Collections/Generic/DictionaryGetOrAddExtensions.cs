namespace System.Collections.Generic
{
    /// <summary>
    /// The value under a key, created by the factory and stored when the key has none yet, as the
    /// callers build their lookup tables.
    /// </summary>
    public static class DictionaryGetOrAddExtensions
    {
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> valueFactory)
        {
            if (!dictionary.TryGetValue(key, out var value))
            {
                value = valueFactory();
                dictionary.Add(key, value);
            }
            return value;
        }
    }
}
