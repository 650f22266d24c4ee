namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	using ClusterGateway.Model;
	using ClusterGateway.Search;

	using CalnoRix.ZalriVio.Schema;

	/// <summary>
	/// Represents the results of an own, isolated query partition.
	/// </summary>
	[ProtoBuf.ProtoContract]
	[DataContract]
	public class PartitionQueryResult
        : IPartitionResult<ZalriVioRecordData>
    {
		/// <summary>
		/// Gets the result ID.
		/// </summary>
		[ProtoBuf.ProtoMember(1)]
		[DataMember]
		public string PartitionId { get; set; }

		/// <summary>
		/// Gets the total number of items (in the range of all pages).
		/// </summary>
		[ProtoBuf.ProtoMember(2)]
		[DataMember]
		public int TotalItems { get; set; }

		/// <summary>
		/// Gets the results regarding the individual query page boundaries and metrics.
		/// </summary>
		[ProtoBuf.ProtoMember(3)]
		[DataMember]
		public DatasetPageInfo[] Pages { get; set; }

		/// <summary>
		/// Represents the portion of the data returned for this particular partition.
		/// </summary>
		[ProtoBuf.ProtoMember(4)]
		[DataMember]
		public ZalriVioRecordData[] Data { get; set; }

		/// <summary>
		/// Gets the total time elapsed (in millisecionds).
		/// </summary>
		[ProtoBuf.ProtoMember(5)]
		[DataMember]
		public double elapsed { get; set; }

		/// <summary>
		/// Gets the time required to sort results (in millisecionds).
		/// </summary>
		[ProtoBuf.ProtoMember(6)]
		[DataMember]
		public double SortTime { get; set; }

		/// <summary>
		/// Gets the the total number of items scanned within the range of this partition result.
		/// </summary>
		[ProtoBuf.ProtoMember(7)]
		[DataMember]
		public int ScannedItems { get; set; }

		/// <summary>
		/// Gets the explanation for query results when the result set is empty.
		/// </summary>
		[ProtoBuf.ProtoMember(8)]
		[DataMember]
		public QueryDataEmptyReason DataEmptyReason { get; set; }

		/// <summary>
		/// Gets the time required for retrieving permissions (in millisecionds).
		/// </summary>
		[ProtoBuf.ProtoMember(9)]
		[DataMember]
		public double GetPermissionsTime { get; set; }

		/// <summary>
		/// Gets the time required for filtering permissions (in millisecionds).
		/// </summary>
		[ProtoBuf.ProtoMember(10)]
		[DataMember]
		public double FilterPermissionsTime { get; set; }

		/// <summary>
		/// Gets the time required for scanning database (in millisecionds).
		/// </summary>
		[ProtoBuf.ProtoMember(11)]
		[DataMember]
		public double ScannDBTime { get; set; }

		/// <summary>
		/// Gets the time required for constructing and buffering page data (in millisecionds).
		/// </summary>
		[ProtoBuf.ProtoMember(12)]
		[DataMember]
		public double PagingTime { get; internal set; }

		/// <summary>
		/// Gets the path to the file containing the data, if specified and exists.
		/// </summary>
		[ProtoBuf.ProtoMember(13)]
		[DataMember]
		public string DataFilePath { get; set; }

        /// <summary>
        /// Identifier of the driver that owns this partition result; carried as field 14, so the
        /// tag must stay fixed for wire compatibility.
        /// </summary>
        [ProtoBuf.ProtoMember(14)]
        [DataMember]
        public string OwnerDriverID { get; set; }

        /// <summary>
        /// Represents an extended query result.
        /// </summary>
        /// <remarks>
        /// Emits additional query result state information, like current query progress for large, continual queries.
        /// </remarks>
        [ProtoBuf.ProtoMember(15)]
        [DataMember]
        public ContinualQueryResult ContractContinualQueryResult { get; set; }

        /// <summary>
        /// Interface view over the contract field; only a ContinualQueryResult instance is kept,
        /// any other implementation is stored as null. Ignored by protobuf so field 15 is not
        /// serialized twice.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        public IContinualQueryResult ContinualQueryResult { get => ContractContinualQueryResult; set => ContractContinualQueryResult = value as ContinualQueryResult; }

        /// <summary>
        /// Count reports the total across all pages, not the length of Data.
        /// </summary>
        public int Count => TotalItems;

        /// <summary>
        /// Returns the buffered Data array as is; the isSubDriver flag does not change the result,
        /// and a null Data is returned as null.
        /// </summary>
        public IEnumerable<ZalriVioRecordData> ReadBufferedData(bool isSubDriver)
        {
            return Data;
        }
    }
    /// <summary>
    /// Response carrying the page boundaries and metrics for a requested partition.
    /// </summary>
    [ProtoBuf.ProtoContract]
    [DataContract]
    public class GetPagesResponse
    {
        [ProtoBuf.ProtoMember(1)]
        [DataMember]
        public DatasetPageInfo[] Pages { get; set; }
    }
    /// <summary>
    /// Request for page information of one partition; protobuf tags 1 to 5 must not be renumbered.
    /// </summary>
    [ProtoBuf.ProtoContract]
    [DataContract]
    public class GetPagesRequest
    {
        [ProtoBuf.ProtoMember(1)]
        [DataMember]
        public string PartitionId { get; set; }
        [ProtoBuf.ProtoMember(2)]
        [DataMember]
        public int Offset { get; set; }
        /// <summary>
        /// Upper bound of the requested range, paired with Offset as the lower bound.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        [DataMember]
        public int Uppebound { get; set; }
        /// <summary>
        /// Smallest allowed page size when splitting the range into pages.
        /// </summary>
        [ProtoBuf.ProtoMember(4)]
        [DataMember]
        public int SmallestPageSize { get; set; }
        [ProtoBuf.ProtoMember(5)]
        [DataMember]
        public int MaxPages { get; set; }
    }
}
