/*
 * Lets code wait for a given server version. Each ServerVersionWaiter pairs a version number with
 * a task that finishes when Complete is called, and the registry keeps the pending waiters in a
 * list guarded by a lock.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FolderTreeSync
{
    internal class ServerVersionWaiter
    {
        private readonly long _serverVersion;
        private readonly TaskCompletionSource<bool> _servicesCandidatesReady = new TaskCompletionSource<bool>();

        public ServerVersionWaiter(long serverVersion)
        {
            _serverVersion = serverVersion;
        }

        public long ServerVersion => _serverVersion;

        public Task CompletionTask => _servicesCandidatesReady.Task;

        /// <summary>
        /// SetResult throws InvalidOperationException if the task has already completed, so
        /// Complete may succeed only once per waiter.
        /// </summary>
        public void Complete()
        {
            _servicesCandidatesReady.SetResult(true);
        }
    }

    internal class ServerVersionWaiterRegistry
    {
        private readonly List<ServerVersionWaiter> _promisses = new List<ServerVersionWaiter>();

        public void Register(ServerVersionWaiter pm)
        {
            lock (_promisses)
            {
                _promisses.Add(pm);
            }
        }

        public void Unregister(ServerVersionWaiter pm)
        {
            lock (_promisses)
            {
                _promisses.Remove(pm);
            }
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can iterate it and call Register or
        /// Unregister without a collection-modified error.
        /// </summary>
        public IReadOnlyCollection<ServerVersionWaiter> GetSnapshot()
        {
            lock (_promisses)
                return _promisses.ToList();
        }
    }
}
