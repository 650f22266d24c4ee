using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Communicaton.Models
{
	/// <summary>
	/// The changes of one model since a version: the serialized items added or updated and the
	/// keys of the items deleted.
	/// </summary>
	[DataContract]
	public class ModelChanges
	{
		[DataMember]
		public ModelVersion Version { get; set; }

		[DataMember]
		public byte[] ItemsChanges { get; set; }

		[DataMember]
		public string[] DeletedItemsKeys { get; set; }

		public string ModelName
		{
			get { return Version?.ModelName; }
		}
	}
}
