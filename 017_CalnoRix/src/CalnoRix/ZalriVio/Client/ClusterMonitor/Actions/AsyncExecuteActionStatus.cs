using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
	/// <summary>
	/// The status an asynchronous action request answers with at once: its state (one of
	/// ExecuteActionStatusCodes) and the operation id that later notifications carry.
	/// </summary>
	[DataContract]
	[ProtoContract]
	public class AsyncExecuteActionStatus : ExecutionStatus
	{
		[DataMember]
		[ProtoMember(1)]
		public string Status { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public string OperationId { get; set; }
	}
}
