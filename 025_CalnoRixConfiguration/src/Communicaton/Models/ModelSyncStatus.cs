using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Communicaton.Models
{
	/// <summary>
	/// The store's answer for one model: how the client brings it up to date, and the version it
	/// gets to.
	/// </summary>
	[DataContract]
	public class ModelSyncStatus
	{
		[DataMember]
		public SyncMethod Method { get; set; }

		[DataMember]
		public ModelVersion Model { get; set; }

		[DataMember]
		public SupportedSyncStatus SyncStatus { get; set; }

		public SupportedSyncStatus GetSyncStatus()
		{
			return SyncStatus;
		}
	}
}
