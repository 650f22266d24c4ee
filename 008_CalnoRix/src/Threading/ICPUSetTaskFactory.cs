namespace CalnoRix.Threading
{
    /// <summary>
    /// Hands out the task runner of a named processor-core set.
    /// </summary>
    public interface ICPUSetTaskFactory
    {
        ITaskRunner GetTaskRunner(string key, bool optimizeDefaultCoreUsage);
    }
}
