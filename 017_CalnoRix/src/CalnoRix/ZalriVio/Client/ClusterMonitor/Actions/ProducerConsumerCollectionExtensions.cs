using System.Collections.Concurrent;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// Adds a sequence to a concurrent collection, item by item.
    /// </summary>
    public static class ProducerConsumerCollectionExtensions
    {
        public static void AddFromEnumerable<T>(IProducerConsumerCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.TryAdd(item);
        }
    }
}
