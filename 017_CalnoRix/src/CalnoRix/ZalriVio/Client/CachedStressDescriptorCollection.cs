/*
 * Maps filter names to cached stress settings in SynchronizedDictionary-based collections. Each
 * cached entry is built by wrapping one CounterStressDescriptor from a
 * CounterStressDescriptorCollection.
 */
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client
{
    public class CachedStressDescriptorCollection: SynchronizedDictionary<string,CachedCounterStressSettings>
    {
        public CachedStressDescriptorCollection()
        {
        }

        /// <summary>
        /// A null descriptor collection is not an error: the constructor returns early and leaves
        /// the dictionary empty.
        /// </summary>
        public CachedStressDescriptorCollection(CounterStressDescriptorCollection descriptorCollection)
        {
            if (descriptorCollection == null)
            {
                return;
            }
            foreach (var current in descriptorCollection.Values)
            {
                // Each entry is keyed by the descriptor's FilterName, so lookups go by filter name
                // rather than by counter.
                this[current.FilterName] = new CachedCounterStressSettings(current);
            }
        }
        /// <summary>
        /// Works like the single-argument overload, but passes the same explicitRecord to every
        /// cached entry it builds.
        /// </summary>
        public CachedStressDescriptorCollection(CounterStressDescriptorCollection descriptorCollection, paTreeContainerEntityRecord explicitRecord)
        {
            if (descriptorCollection == null)
            {
                return;
            }
            foreach (var current in descriptorCollection.Values)
            {
                this[current.FilterName] = new CachedCounterStressSettings(current, explicitRecord);
            }
        }
    }


    public class CachedCounterStressSettingsExCollection: SynchronizedDictionary<string, CachedCounterStressSettingsEx>
    {
        public CachedCounterStressSettingsExCollection()
        {
        }
    }
}
