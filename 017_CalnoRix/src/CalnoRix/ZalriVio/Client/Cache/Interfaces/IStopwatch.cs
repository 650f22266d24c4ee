using System.Linq;

namespace CalnoRix.ZalriVio.Client.Cache.Interfaces
{
    /// <summary>
    /// Respresents basic interface for a stopwatch implementation
    /// </summary>
    public interface IStopwatch
    {

        /// <summary>
        /// Gets the elapsed time from the stopwatch as milliseconds
        /// </summary>
        long ElapsedMilliseconds { get; }

        /// <summary>
        /// Resets the timer
        /// </summary>
        void Reset();

        /// <summary>
        /// Starts the timer
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the timer
        /// </summary>
        void Stop();
    }
}
