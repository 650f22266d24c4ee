/*
 * Common job contract: repeat interval, access to the underlying Job, delayed start, repeated
 * execution and abort.
 */
using System;
using CalnoRix.Threading;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces.Threading
{
    public interface ICoreJobBase
    {
        TimeSpan RepeatInterval { get; }
        Job GetBackgroundJob();
        void StartIn(TimeSpan dueTime);
        void RepeatExecution(TimeSpan interval);
        void Abort();
    }
}
