using System.Diagnostics;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// Writes to the product's event log whatever its logging settings say (the engine
    /// implements it).
    /// </summary>
    public interface IEventLog
    {
        /// <summary>Writes the entry; with suppressError a failure to write is not thrown.</summary>
        void ForceLog(string msg, EventLogEntryType type, int eventId, bool suppressError = true);
    }
}
