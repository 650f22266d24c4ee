namespace CalnoRix.ZalriVio.Client
{
    using System;

    /// <summary>
    /// Represents a wrapper for a job that should run repetitively
    /// </summary>
    public interface IRepetitiveJob : IDisposable
    {
        #region Methods

        /// <summary>
        /// Starts the job periodically
        /// </summary>
        /// <remarks>the first run serves for initializtion and the action shouldn't be taken</remarks>
        void Start();

        /// <summary>
        /// Stops the job periodically
        /// </summary>
        void Stop();

        #endregion
    }
}
