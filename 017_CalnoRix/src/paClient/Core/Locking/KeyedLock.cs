/*
 * Per-key lock handle: KeyedLockManager.Acquire returns it with its monitor already entered, and
 * Dispose exits the monitor and then drops the manager's reference, so it must be disposed on the
 * acquiring thread.
 */
using System;
using System.Threading;

namespace paClient.Core.Locking
{
    internal class KeyedLock : IDisposable
    {
        private readonly KeyedLockManager _manager;
        internal LockKey Key;
        internal volatile int RefCount;

        internal KeyedLock(LockKey key, KeyedLockManager manager)
        {
            _manager = manager;
            Key = key;
        }

        public void Dispose()
        {
            Monitor.Exit(this);
            _manager.Release(this);
        }
    }
}
