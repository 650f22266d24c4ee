using CalnoRix.ZalriVio.Client.Observables.DBEvents;

namespace CalnoRix.ZalriVio.Client.Streaming.DataUpdaters
{
    /// <summary>
    /// Implemented the data schema related logic
    /// Represents a data extractor that follows a session Schema
    /// </summary>
    public interface IDataUpdaterBySchema
    {
        int FilterCount { get; set; }
        /// <summary>
        /// Returns an int rather than a bool, so the result is a number, not just pass or fail.
        /// </summary>
        int TryUpdateRecordData(IRecordEventArgs recordEventArgs);
    }
}
