namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
	using CalnoRix.ZalriVio.Instructions;
	using System.Runtime.Serialization;
	using ProtoBuf;

	/// <summary>
	/// Numbers 1 and 2 are reused by other ActionOutputResult subclasses, so this type must stay
	/// distinct from them on the wire.
	/// </summary>
	[ProtoContract]
	[DataContract]
	public class RemoteControlActionOutputResult : ActionOutputResult
	{
		public RemoteControlActionOutputResult()
		{
		}

		/// <summary>
		/// The message that has been sent by the remote machine
		/// </summary>
		[ProtoMember(1)]
		[DataMember]
		public string Message
		{
			get;
			set;
		}

		/// <summary>
		/// Sent with Message.
		/// </summary>
		[DataMember]
		[ProtoMember(2)]
		public int ErrorCode
		{
			get;
			set;
		}
	}
}
