/*
 * Holds one keychain entry: user and domain, an optional keychain ID, the password only in
 * encrypted form, a friendly name, shared, cloud and SSH flags, the cloud credential type, a site
 * ID and a CopiedFrom value.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
	public class MonitorKeyChainItemDataContract
	{
		public string UserName { get; set; }

		public string UserDomain { get; set; }

		public System.Guid? KeyChainId { get; set; }

		public string EncryptedPassword { get; set; }

		public string FriendlyName { get; set; }

		public bool IsShared { get; set; }

		public bool IsCloud { get; set; }

		public CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainCloudCredentialType CloudCredentialType { get; set; }

		public bool IsSsh { get; set; }

		public string SiteId { get; set; }

		public string CopiedFrom { get; set; }
	}
}
