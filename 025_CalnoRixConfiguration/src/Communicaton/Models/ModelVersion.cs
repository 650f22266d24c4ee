using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.Configuration.Communicaton.Models
{
	/// <summary>
	/// The version of one relational model (or, with no name, of all of them): when the store
	/// last changed it, who made the change and where the copy stands.
	/// </summary>
	[DataContract]
	[ProtoContract]
	public class ModelVersion
	{
		[DataMember]
		[ProtoMember(1)]
		public string ModelName { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public long UpdateTimestamp { get; set; }

		[DataMember]
		[ProtoMember(3)]
		public ConfigurationVersionStatus Status { get; set; }

		/// <summary>
		/// The account that made the change, for the audit.
		/// </summary>
		[DataMember]
		[ProtoMember(4)]
		public string User { get; set; }

		/// <summary>
		/// The place the change was made from, for the audit.
		/// </summary>
		[DataMember]
		[ProtoMember(5)]
		public string Origin { get; set; }

		public ConfigurationVersionStatus GetVersionStatus()
		{
			return Status;
		}

		public void SetVersionStatus(ConfigurationVersionStatus status)
		{
			Status = status;
		}
	}
}
