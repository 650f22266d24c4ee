using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Communicaton
{
	/// <summary>
	/// Asks the store to move an instance to a new revision. DataCode says what the request
	/// carries (the store accepts only 91), and ImportData the migrated models as JSON.
	/// </summary>
	[DataContract]
	public class ConfigurationUpgradeRequest : ConfigurationPublishRequest
	{
		[DataMember]
		public int DataCode { get; set; }

		[DataMember]
		public string ImportData { get; set; }
	}
}
