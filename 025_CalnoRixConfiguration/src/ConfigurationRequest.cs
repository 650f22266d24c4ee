using System.Runtime.Serialization;
using CalnoRix.Configuration.Communicaton.Models;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// A client's question to the configuration store about the version it holds.
	/// </summary>
	[DataContract]
	[KnownType(typeof(GetPublishStatusRequest))]
	public class ConfigurationRequest : ConfigurationVersionDescriptor
	{
		public ConfigurationRequest()
		{
		}

		public ConfigurationRequest(ConfigurationVersionDescriptor version) : base(version)
		{
		}

		/// <summary>
		/// The combined version of the client's relational models.
		/// </summary>
		[DataMember]
		public ModelVersion ClientVersion { get; set; }

		/// <summary>
		/// The models the request is about; null means all of them.
		/// </summary>
		[DataMember]
		public ModelVersion[] Models { get; set; }

		/// <summary>
		/// Only the relational models are wanted, not the directory store's elements.
		/// </summary>
		[DataMember]
		public bool IgnoreLDS { get; set; }

		[DataMember]
		public bool SupportsCompression { get; set; }

		/// <summary>
		/// The store must not answer with an upgrade of the client's revision.
		/// </summary>
		[DataMember]
		public bool ForbidUpgrade { get; set; }
	}
}
