/*
 * Hands out one shared lock object per equal LockKey, so callers with equal keys take turns while
 * others proceed. RefCount counts holders and waiters and is changed here only under the _locks
 * lock.
 */
using System.Collections.Generic;
using System.Threading;

namespace paClient.Core.Locking
{
    internal class KeyedLockManager
    {
        private readonly Dictionary<LockKey, KeyedLock> _locks = new Dictionary<LockKey, KeyedLock>();

        public KeyedLock Acquire(LockKey key)
        {
            KeyedLock keyedLock;
            lock (_locks)
            {
                keyedLock = _locks.GetOrAdd(key, () => new KeyedLock(key, this));
                // Counted before Monitor.Enter, so a waiting caller keeps the entry from being
                // removed when the current holder releases; at zero the entry goes and the next
                // Acquire builds a new one.
                keyedLock.RefCount++;
            }

            Monitor.Enter(keyedLock);
            return keyedLock;
        }

        internal void Release(KeyedLock keyedLock)
        {
            lock (_locks)
            {
                LockKey key = keyedLock.Key;
                keyedLock.RefCount--;
                if (keyedLock.RefCount == 0)
                {
                    _locks.Remove(key);
                }
            }
        }
    }
}
