/*
 * Dictionary lookup that returns the value type's default, such as 0, when the key is absent.
 */
using System.Collections.Generic;

namespace ObviNex.API
{
    public static partial class HelperExtensions
    {
        public static V Lookup<K, V>(this IDictionary<K, V> key, K lookupKey)
            => key.TryGetValue(lookupKey, out var result) ? result : default;
        
    }
}
