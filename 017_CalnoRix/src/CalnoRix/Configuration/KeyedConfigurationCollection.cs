using CalnoRix.Collections;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// A synchronized dictionary of configuration items that files each added item under its own
    /// key (IKeyedItem.GetKey).
    /// </summary>
    public class KeyedConfigurationCollection<T> : SynchronizedDictionary<string, T>
    {
        public void Add(T item)
        {
            Add(((IKeyedItem)item).GetKey(), item);
        }
    }
}
