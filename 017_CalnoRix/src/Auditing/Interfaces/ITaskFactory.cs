using System;

namespace Auditing.Interfaces
{
    /// <summary>
    /// Starts work in the background, so that the auditing collectors can be given another way of
    /// running it.
    /// </summary>
    public interface ITaskFactory
    {
        void StartTask(Action action);
    }
}
