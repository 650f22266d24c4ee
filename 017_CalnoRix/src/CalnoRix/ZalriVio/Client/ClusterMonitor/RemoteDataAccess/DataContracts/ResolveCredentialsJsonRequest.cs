/*
 * Extends the base JSON request with a monitor ID, a keys ID and the keychain items to resolve.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
	public class ResolveCredentialsJsonRequest : BaseJsonRequest
	{
		public string MonitorId { get; set; }

		public string KeysId { get; set; }

		public System.Collections.Generic.ICollection<MonitorKeyChainItemDataContract> KeyChainItems { get; set; }
	}
}
