/*
 * Removes from one keyed configuration collection all keys that another collection lacks.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration;

namespace FolderTreeSync
{
    internal static class KeyedConfigurationExtensions
    {
         internal static void RemoveKeysNotIn<TValue>(this KeyedConfigurationCollection<TValue> it, KeyedConfigurationCollection<TValue> other)
               where TValue : IKeyedItem
        {
            // The missing keys are copied into a list before removal, so the collection is not
            // changed while its keys are read. A null other removes every key.
            var missingKeys = it.Keys.Where(k => other?.ContainsKey(k) != true).ToList();
            foreach (var missingKey in missingKeys)
            {   
                var isRemoved = it.Remove(missingKey);
            }
        }
    }
}
