using System.ServiceModel;
using CalnoRix.Communication;

namespace CalnoRix.Configuration.Communicaton
{
	/// <summary>
	/// based on the difference between current config version and the latest upon connection
	/// select the SyncMethod to accomplish the first sync to the local cache 
	/// also
	/// when the connection method is set to localCache only:
	/// select the minimum set of data to load to cache, if some data does not exist, switchToServer
	/// </summary>
	[ServiceContract]
	public interface IConfigurationService
	{
		/// <summary>
		/// this method is used to update the product itself (not by AUM!)
		/// </summary>
		[OperationContract]
		ConfigurationPublishResult Upgrade(ConfigurationPublishRequest request);

		/// <summary>
		/// Every operation here is part of the WCF contract, so changing a signature breaks
		/// existing clients.
		/// </summary>
		[OperationContract]
		ConfigurationLatestVersionResponse GetLatestVersion(ConfigurationRequest version);

		[OperationContract]
		PendingUpdatesStatus GetPendingUpdatesStatus(ConfigurationRequest version);

		/// <summary>
		/// Fetches the pending updates themselves; GetPendingUpdatesStatus only reports whether
		/// there are any.
		/// </summary>
		[OperationContract]
		ConfigurationUpdate GetPendingUpdates(ConfigurationRequest version);

		/// <summary>
		/// Checks local changes in to the store and returns the result of the check-in.
		/// </summary>
		[OperationContract]
		ConfigurationCheckInResponse ApplyChanges(ConfigurationCheckInRequest changes);

		[OperationContract]
		QueryAsyncProgressResponse QueryAsyncProgress(ConfigurationRequest version);

		/// <summary>
		/// The name is spelled this way in the contract; renaming it changes the WCF operation
		/// name.
		/// </summary>
		[OperationContract]
		ConfigurationUpgradeResponse UpgrateConfigurationVersion(ConfigurationUpgradeRequest request);
	}
}
