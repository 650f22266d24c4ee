using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Communicaton.Models
{
	/// <summary>
	/// The relational models of an instance as the store holds them, one entry per model.
	/// </summary>
	[DataContract]
	public class InstanceData
	{
		[DataMember]
		public ModelData[] Models { get; set; }
	}
}
