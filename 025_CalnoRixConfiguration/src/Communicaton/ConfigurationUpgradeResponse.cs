using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Communicaton
{
	/// <summary>
	/// The store's answer to an upgrade: the answer of the publish it ran for it.
	/// </summary>
	[DataContract]
	public class ConfigurationUpgradeResponse : ConfigurationPublishResult
	{
		/// <summary>
		/// Takes over the outcome of another reply.
		/// </summary>
		public void FromResponse(IResponseObject response)
		{
			Message = response.Message;
			Verbose = response.Verbose;
			ErrorCode = response.ErrorCode;
			ExternalError = response.ExternalError;
		}
	}
}
