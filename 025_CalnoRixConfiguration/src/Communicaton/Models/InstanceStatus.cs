using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Communicaton.Models
{
	/// <summary>
	/// The store's answer for the relational models of an instance: one for all of them together
	/// and one per model.
	/// </summary>
	[DataContract]
	public class InstanceStatus
	{
		[DataMember]
		public ModelSyncStatus All { get; set; }

		[DataMember]
		public ModelSyncStatus[] Models { get; set; }
	}
}
