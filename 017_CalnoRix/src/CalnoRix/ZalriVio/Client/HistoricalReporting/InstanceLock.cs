/*
 * Holds the monitor of a given object from construction until disposal. A guarded flag makes sure
 * Monitor.Exit runs at most once, whether disposal comes from Dispose or from the finalizer.
 */
using System;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{

    public class InstanceLock : IDisposable
    {
        private volatile bool isDisposed;
        private object instance;
        private object syncRoot;
        /// <summary>
        /// Blocks until the monitor on instance is free. Monitor ownership belongs to a thread, so
        /// Dispose should run on the thread that built the lock.
        /// </summary>
        public InstanceLock(object instance)
        {
            this.instance = instance;
            syncRoot = new object();
            System.Threading.Monitor.Enter(this.instance);
        }

        ~InstanceLock()
        {
            DoDispose(false);
        }

        public void Dispose()
        {
            DoDispose(true);
        }

        /// <summary>
        /// The flag is checked and set under syncRoot, so a second call returns without exiting the
        /// monitor again.
        /// </summary>
        private void DoDispose(bool fromDecline)
        {
            lock (syncRoot)
            {
                if (isDisposed)
                {
                    return;
                }
                isDisposed = true;
            }

            System.Threading.Monitor.Exit(instance);

            // Only an explicit Dispose suppresses finalization.
            if (fromDecline)
            {
                GC.SuppressFinalize(this);
            }
        }
    }

}
