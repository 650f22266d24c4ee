/*
 * Removes the first item equal to a given value from a BlockingCollection by taking items until
 * one matches, then re-adding the skipped ones in parallel, so their order may change.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client
{
    public static class BlockingCollectionExtensions
    {
        public static bool Remove<T>(this BlockingCollection<T> self, T itemToRemove)
        {
            lock (self)
            {
                T item;
                var itemsToAddBack = new List<T>();

                do
                {
                    // An empty collection ends the search: skipped items go back and false is
                    // returned.
                    if (!self.TryTake(out item))
                    {
                        Parallel.ForEach(itemsToAddBack, i => self.Add(i));
                        return false;
                    }
                    if (!item.Equals(itemToRemove))
                        itemsToAddBack.Add(item);
                } while (!item.Equals(itemToRemove));

                Parallel.ForEach(itemsToAddBack, i => self.Add(i));
            }
            return true;
        }
    }
}
