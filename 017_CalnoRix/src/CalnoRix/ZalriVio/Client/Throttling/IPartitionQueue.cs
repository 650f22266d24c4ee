/*
 * Declares enqueuing and dequeuing UserAction items; Dequeue takes a UserAction argument.
 */
using System.Collections.Concurrent;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    public interface IPartitionQueue
    {
        void Enqueue(UserAction task);

        UserAction Dequeue(UserAction task);
    }
}
