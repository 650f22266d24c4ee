using System.Runtime.Serialization;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// The service's answer to a check-in: the outcome of each requested update and the updates
	/// other clients made meanwhile.
	/// </summary>
	[DataContract]
	public class ConfigurationCheckInResponse : ConfigurationUpdate
	{
		public ConfigurationCheckInResponse()
		{
			ElementUpdates = new ElementsUpdateCollection();
		}
	}
}
