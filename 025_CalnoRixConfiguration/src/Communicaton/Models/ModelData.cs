using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Communicaton.Models
{
	/// <summary>
	/// A whole model as the store holds it at a version: all its items, serialized.
	/// </summary>
	[DataContract]
	public class ModelData
	{
		[DataMember]
		public ModelVersion Version { get; set; }

		[DataMember]
		public byte[] Model { get; set; }
	}
}
