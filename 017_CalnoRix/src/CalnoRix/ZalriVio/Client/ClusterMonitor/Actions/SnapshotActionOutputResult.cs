namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
	using System.Runtime.Serialization;
	using ProtoBuf;

	/// <summary>
	/// The output of a screen snapshot action: the image as Base64 and its title.
	/// </summary>
	[ProtoContract]
	[DataContract]
	public class SnapshotActionOutputResult : ActionOutputResult
	{
		[DataMember]
		[ProtoMember(1)]
		public string Image { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public string Title { get; set; }
	}
}
