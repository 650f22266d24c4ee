namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
	using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
	using Records.Graph;
	using System.Runtime.Serialization;
	using ProtoBuf;

	/// <summary>
	/// Field 1 is absent here, which leaves that number free for the ActionRequest base or a later
	/// field; a new member must not reuse numbers 2 to 4.
	/// </summary>
	[ProtoContract]
	[DataContract]
	public class CreateActionRequest : ActionRequest
	{
		/// <summary>
		/// The subjects which the actions are designated to
		/// </summary>
		[ProtoMember(2)]
		[DataMember]
		public EntityInstanceId[] Subjects
		{
			get;
			set;
		}

		/// <summary>
		/// A query which the actions to run against
		/// </summary>
		[ProtoMember(3)]
		[DataMember]
		public QueryParams QueryParams
		{
			get;
			set;
		}

		/// <summary>
		/// Target the action clients, to tell the server which client to send the session to in case of cluster.
		/// </summary>
		[ProtoMember(4)]
		[DataMember]
		public string[] NodeIds
		{
			get;
			set;
		}
	}
}
