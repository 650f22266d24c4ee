/*
 * Keeps a list of backup task states behind a lock, so they can be added, removed and listed from
 * several threads.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.Core.Services
{
    class BackupTasksStateCollection
    {
        private readonly List<BackupTaskState> _states = new List<BackupTaskState>();

        public void Add(BackupTaskState state)
        {
            lock (_states)
            {
                _states.Add(state);
            }
        }

        public void Remove(BackupTaskState state)
        {
            lock (_states)
            {
                // Removes only the first matching entry and does nothing if the state is absent.
                _states.Remove(state);
            }
        }

        public IReadOnlyCollection<BackupTaskState> GetStates()
        {
            lock (_states)
            {
                // Returns a copy taken under the lock, so callers can iterate while other threads
                // change the list.
                return _states.ToList();
            }
        }
    }
}
