/*
 * Declares a disposable UserAction starter with a settable thread count, a worker-thread check by
 * managed id and a regulator.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    public interface IPartitionedTaskFactory : IDisposable
    {
        int ConcurrentThreads { get; set; }

        void StartNew(UserAction task);

        bool IsWorkerThread(int managedThreadId);

        SuplierRateRegualtor Regulator { get; }
    }
}
