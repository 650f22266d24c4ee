namespace CalnoRix.ZalriVio.Client.Records.DB.Observers
{
    using System;
    using CalnoRix.ZalriVio.MasterService;
    using CalnoRix.ZalriVio.Schema;

    /// <summary>
    /// Indicates that the implmenting class (Republisher) observes records of several types and looks
    /// for association between them
    /// </summary>
    public interface IAssoicationJoin
    {
        /// <summary>
        /// Called when a new instance of one of the involving record is added
        /// </summary>
        /// <param name="record"></param>
        void AddOrUpdate(paRecord record);
        /// <summary>
        /// Called when a new instance of one of the involving record is removed
        /// </summary>
        /// <param name="record"></param>
        void Remove(paRecord record);

        /// <summary>
        /// Raised when a record joins a match that already holds another record, and when a record
        /// leaves a match it shared.
        /// </summary>
        event EventHandler<MatchChangedEventArgs> RecordsMatchCreated;
        event EventHandler<MatchChangedEventArgs> RecordsMatchBroken;
        NamedAssoicationJoinDescriptor JoinDescriptor { get; }

        
        /// <summary>
        /// Returns null when the table is not part of this join.
        /// </summary>
        string GetLinkProperty(string table);
    }
}
