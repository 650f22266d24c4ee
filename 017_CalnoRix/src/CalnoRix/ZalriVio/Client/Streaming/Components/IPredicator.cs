using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    /// <summary>
    /// Checks if a value is valid
    /// </summary>
    public interface IPredicator<T>
    {
        T DataToCompare { get; set; }
        /// <summary>
        /// Both checks receive only an ITimeStamped, plus whatever state the predicator holds, such
        /// as DataToCompare.
        /// </summary>
        bool IsFiltered(ITimeStamped args);
        event Action StatusChangedEvent;
        bool NeedToBeIgnored(ITimeStamped recordEventArgs);
    }
}
