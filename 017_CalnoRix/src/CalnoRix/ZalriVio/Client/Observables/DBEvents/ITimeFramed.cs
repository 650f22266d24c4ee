using System;

namespace CalnoRix.ZalriVio.Client.Observables.DBEvents
{
    /// <summary>
    /// This message adds context regarding when the event Occurred.
    /// </summary>
    public interface ITimeFramed : ITimeStamped
    {
        /// <summary>
        /// When the event took place, apart from UpdateTime.
        /// </summary>
        DateTime TimeContext { get;  set; }
    }
}
