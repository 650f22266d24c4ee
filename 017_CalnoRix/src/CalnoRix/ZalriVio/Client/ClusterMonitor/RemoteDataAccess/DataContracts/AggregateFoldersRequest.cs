namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
	using System.Runtime.Serialization;
	using System;

	/// <summary>
	/// Request to aggregate changed folders.
	/// </summary>
	[DataContract]
	public class AggregateFoldersRequest : BaseJsonRequest
	{ 
		/// <summary>
		/// Nullable: a request may be built without a dataset id.
		/// </summary>
		[DataMember]
		public Guid? DatasetId { get; set; }
	}

}
