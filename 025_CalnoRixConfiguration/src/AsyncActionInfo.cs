using System.Runtime.Serialization;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// A long operation the store runs for an instance, and how far it has got in percent.
	/// </summary>
	[DataContract]
	public class AsyncActionInfo
	{
		[DataMember]
		public string InstanceName { get; set; }

		[DataMember]
		public int Progress { get; set; }
	}
}
