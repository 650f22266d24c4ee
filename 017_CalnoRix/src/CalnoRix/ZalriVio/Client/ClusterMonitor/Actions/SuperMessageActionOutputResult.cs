namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
	using System.Runtime.Serialization;
	using ProtoBuf;

	/// <summary>
	/// The output of a message action that lets the user answer: the answer, or that the message
	/// timed out unanswered.
	/// </summary>
	[ProtoContract]
	[DataContract]
	public class SuperMessageActionOutputResult : ActionOutputResult
	{
		[DataMember]
		[ProtoMember(1)]
		public bool IsTimedOut { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public string UserResponse { get; set; }
	}
}
