namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
	using System.Runtime.Serialization;
	using ProtoBuf;

	/// <summary>
	/// A request to send messages to actions already running: one entry a message. Field 1 is left
	/// to the ActionRequest base, as in CreateActionRequest.
	/// </summary>
	[ProtoContract]
	[DataContract]
	public class CreateMessageRequest : ActionRequest
	{
		/// <summary>
		/// The messages, each naming its action, node and operation.
		/// </summary>
		[ProtoMember(2)]
		[DataMember]
		public MessageRequestEntry[] Actions
		{
			get;
			set;
		}
	}
}
