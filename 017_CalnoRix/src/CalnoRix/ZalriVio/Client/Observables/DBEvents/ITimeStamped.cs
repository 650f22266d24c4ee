using System;

namespace CalnoRix.ZalriVio.Client.Observables.DBEvents
{
    /// <summary>
    /// Carries the time the record changed.
    /// </summary>
    public interface ITimeStamped
    {
        DateTime UpdateTime { get; set; } // DateTime representing when the record was added/removed/updated
    }
}
