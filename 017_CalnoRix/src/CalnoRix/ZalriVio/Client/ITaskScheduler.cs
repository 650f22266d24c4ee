namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.Threading;

    /// <summary>
    /// Represnts a scheduler for scheduling jobs as well as reoccuring jobs
    /// </summary>
    public interface ITaskScheduler
    {
        /// <summary>
        /// Registers a job with no option to cancel
        /// </summary>
        void RegisterJob(Job job);

        /// <summary>
        /// Registers a repeating job
        /// </summary>
        /// <param name="job">the job to wrap</param>
        void RegisterRepetetiveJob(IRepetitiveJob job);

        /// <summary>
        /// Starts the scheduler
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the schedulers
        /// </summary>
        void Stop();

        /// <summary>
        /// Gets a registered repetetive job by type if exists, else returns null
        /// </summary>
        IRepetitiveJob GetRepetetiveJob<T>() where T : IRepetitiveJob;

        /// <summary>
        /// Returns whether the job was registered and has been removed.
        /// </summary>
        bool Remove(IRepetitiveJob job);

        /// <summary>
        /// Returns whether the job was registered and has been removed.
        /// </summary>
        bool Remove(Job job);

    }
}
