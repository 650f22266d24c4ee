namespace CalnoRix.ZalriVio.Client
{
    using System.Runtime.Serialization;
    using Records;

    /// <summary>
    /// Represents a listener that handles change requests for a local data cache.
    /// </summary>
    public interface ICacheChangesListener
    {
        #region Methods

        /// <summary>
        /// Appends a request for a change to the local data cache.
        /// </summary>
        /// <param name="request">the request to change the local data cahce</param>
        void AppendEvent(RecordChangeRequest request);

        /// <summary>
        /// Applies a batch of changes in one call instead of one AppendEvent per request.
        /// </summary>
        void AppendEventCollection(CacheChanges delta);

        #endregion
    }

    /// <summary>
    /// A change request data container to sync between the local data cache and a source cache.
    /// </summary>
    [DataContract]
    public partial class CacheChanges
    {
        #region Properties

        /// <summary>
        /// Gets and sets the latest records update utc timestamp
        /// </summary>
        [DataMember]
        public long UpdateTimestamp { get; set; }

        /// <summary>
        /// the record add, remove and merge info
        /// </summary>
        [DataMember]
        public RecordChangeRequest[] RecordChangeRequests { get; set; }
        #endregion
    }

    /// <summary>
    /// Explicit values keep the kind of change stable across serialization.
    /// </summary>
    public enum CacheChangeType
    {
        /// <summary>
        /// Change kinds a RecordChangeRequest can carry.
        /// </summary>
        Add = 0,
        Remove = 1,
        FlushSpecific = 2,
        Merge = 3
    }

    /// <summary>
    /// The source of a cache transaction. The values are fixed, so keep existing numbers when
    /// adding new ones.
    /// </summary>
    public enum CacheTransactionType
    {
        None = 0,
        ConfigurationLoad = 1,
        ConfigurationChange = 2,
        ConfigurationUnload = 3,
        Snapshot = 4,
        Update = 5,
        Disconnect = 6,
        AggregationRecords = 7,
        PODClearance = 8,
        Engine = 9,
        FieldChanged = 10,
        ComputerResetFields = 11
    }
}
