namespace System.Collections.Concurrent
{
    /// <summary>
    /// The bag's Clear that newer frameworks have and net48 lacks, under the same name: takes
    /// items out until the bag is empty.
    /// </summary>
    public static class ConcurrentBagExtensions
    {
        public static void Clear<T>(this ConcurrentBag<T> bag)
        {
            T item;
            while (bag.TryTake(out item))
            {
            }
        }
    }
}
