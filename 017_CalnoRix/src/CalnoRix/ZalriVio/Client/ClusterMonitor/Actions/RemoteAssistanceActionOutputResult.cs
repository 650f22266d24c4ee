namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
	using System.Runtime.Serialization;
	using ProtoBuf;

	/// <summary>
	/// The output of a remote assistance action
	/// </summary>
	[ProtoContract]
	[DataContract]
	public class RemoteAssistanceActionOutputResult : ActionOutputResult
	{
		public RemoteAssistanceActionOutputResult()
		{
		}

		/// <summary>
		/// Gets or sets the restrictions store in case there are any, null or empty otherwise
		/// </summary>
		[DataMember]
		[ProtoMember(1)]
		public string Restrictions
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the invitation string to use in case there are no restrictions.
		/// </summary>

		[DataMember]
		[ProtoMember(2)]
		public string InvitationString
		{
			get;
			set;
		}

		/// <summary>
		/// Numbers 1 to 4 must stay fixed once clients exchange this type, since protobuf matches
		/// fields by number and not by name.
		/// </summary>
		[DataMember]
		[ProtoMember(3)]
		public string ProtocolType
		{
			get;
			set;
		}

		/// <summary>
		/// Written as its own field, separate from InvitationString.
		/// </summary>
		[ProtoMember(4)]
		[DataMember]
		public string Message
		{
			get;
			set;
		}

	}
}
