using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Communicaton.Models
{
	/// <summary>
	/// The changes of the relational models of an instance, one entry per model.
	/// </summary>
	[DataContract]
	public class InstanceChanges
	{
		[DataMember]
		public ModelChanges[] Models { get; set; }
	}
}
