namespace CalnoRix.ZalriVio.Client
{
    using System;

    using CalnoRix.ZalriVio.Windows;

    /// <summary>
    /// Represents a synchronized timer object
    /// </summary>
    public interface ISyncTimer : IDisposable
    {
        #region Events

        /// <summary>
        /// Triggers when the timer interval has elapsed
        /// </summary>
        event EventHandler TimerTick;

        #endregion

        #region Methods

        /// <summary>
        /// Signals the timer.
        /// </summary>
        void Signal();

        #endregion

        #region Properties

        /// <summary>
        /// Tick interval.
        /// </summary>
        int Interval { get; }

        #endregion
    }
}
