using System;
using System.Timers;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    /// Represent the query expiration time timer 
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public interface IExpirationTimer : IDisposable
    {
        /// <summary>
        /// Period in milliseconds, matching the System.Timers convention that Elapsed comes from.
        /// </summary>
        double Interval { get; }

        void Start();

        void Stop();

        /// <summary>
        /// Restarting begins a new full interval, which postpones expiry.
        /// </summary>
        void Restart();

        /// <summary>
        /// Raised when [elapsed].
        /// </summary>
        event ElapsedEventHandler Elapsed;

        /// <summary>
        /// Gets the next elapsed date time of the timer
        /// </summary>
        DateTime? NextElapsedTime { get; }
    }
}
