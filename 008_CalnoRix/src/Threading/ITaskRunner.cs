using System;

namespace CalnoRix.Threading
{
    /// <summary>
    /// Runs work on the processor cores it was given.
    /// </summary>
    public interface ITaskRunner
    {
        int TotalCores { get; }

        void Run(Action action);

        TResult Run<TResult>(Func<TResult> func);
    }
}
