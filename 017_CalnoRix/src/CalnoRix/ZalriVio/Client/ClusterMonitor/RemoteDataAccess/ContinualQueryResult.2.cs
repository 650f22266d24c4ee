/*
 * Defines what a continual query sends back and how a record is paired with its sort value. The
 * generic result carries the records and the outcome: success flag, error text and code, counts,
 * stats and request id, plus optional partial-data, cache, file-path and profiling details.
 * CachedRecordItem holds a paRecord next to the PropertyUpdate used to sort it.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
	using ClusterGateway.Model;

	using Newtonsoft.Json;

	using ProtoBuf;

	using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
	using CalnoRix.ZalriVio.Client.Records;
	using CalnoRix.ZalriVio.Schema.Properties;
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[DataContract, ProtoContract]
	public class ContinualQueryResult<TRecord>
	{
		/// <summary>
		/// Protobuf reads fields by these tag numbers (1 to 14 here), so renumbering a member
		/// breaks reading data written with the old numbers.
		/// </summary>
		[DataMember, ProtoMember(1)]
		public IEnumerable<TRecord> Data { get; set; }
		[DataMember, ProtoMember(2)]
		public bool Success { get; set; }
		[DataMember, ProtoMember(3)]
		public string Error { get; set; }
		[DataMember, ProtoMember(4)]
		public int ErrorCode { get; set; }
		[DataMember, ProtoMember(5)]
		public int Total { get; set; }
		[DataMember, ProtoMember(6)]
		public int Returned { get; set; }
		[DataMember, ProtoMember(7)]
		public ExecutionStats Stats { get; set; }
		[DataMember, ProtoMember(8)]
		public int CurrentTime { get; set; }

		[DataMember, ProtoMember(9)]
		public string RequestId { get; set; }

		/// <summary>
		/// NullValueHandling.Ignore drops this property from JSON output while it is null; members
		/// 10 to 14 share this setting.
		/// </summary>
		[DataMember, ProtoMember(10), JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public PartialDataWarning PartialDataWarning { get; set; }

		[DataMember, ProtoMember(11), JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public PartialDataError PartialDataError { get; set; }

		[DataMember, ProtoMember(12), JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public CachedDataInfo CachedResultsInfo { get; set; }

		[DataMember, ProtoMember(13), JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string DataFilePath { get; set; }

		[DataMember, ProtoMember(14), JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public ProfilingInfo[] ProfilingInfo { get; internal set; }

	}

    public class CachedRecordItem : ISortableRecord
    {
		public CachedRecordItem(PropertyUpdate value, paRecord record)
        {
			SortValue = value;
			// The key is null when value is null or when its Value is not IComparable; a boxed int
			// such as 5 is IComparable, so the key becomes 5.
			SortKey = (value?.Value) as IComparable;
            Record = record;
		}

		public IComparable SortKey { get; set; }
		public paRecord Record { get; set; }
        /// <summary>
        /// The private setter leaves the constructor as the only place that sets SortValue, while
        /// SortKey stays publicly settable.
        /// </summary>
        public PropertyUpdate SortValue { get; private set; }
    }
}
