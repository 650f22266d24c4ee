using System;

namespace ZalriVio.Core.Services
{
    /// <summary>
    /// Gives how long a task is waited for.
    /// </summary>
    interface ITaskWaitTimeRepository
    {
        TimeSpan TaskWaitTime { get; }
    }
}
