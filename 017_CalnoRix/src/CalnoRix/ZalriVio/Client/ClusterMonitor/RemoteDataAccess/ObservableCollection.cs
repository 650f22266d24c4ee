/*
 * Registry of BufferedObservable items keyed by their ObservaleId and backed by a
 * ConcurrentDictionary, so callers on different threads can add, remove and look up entries.
 */
using System.Collections.Concurrent;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class ObservableCollection
    {
        ConcurrentDictionary<string, BufferedObservable> _observables = new ConcurrentDictionary<string, BufferedObservable>();

        public ObservableCollection() { }

        /// <summary>
        /// Adding an item whose id is already present replaces the earlier item.
        /// </summary>
        public void Add(BufferedObservable item)
        {
            _observables[item.ObservaleId] = item;
        }

        /// <summary>
        /// Removing an id that is absent does nothing.
        /// </summary>
        public void Remove(BufferedObservable item)
        {
            BufferedObservable removed;
            var result = _observables.TryRemove(item.ObservaleId, out removed);
        }

        /// <summary>
        /// Returns the default value when the id is not present.
        /// </summary>
        public BufferedObservable Get(string id)
        {
            BufferedObservable found;
            var removed = _observables.TryGetValue(id, out found);
            return found;
        }
    }
}
