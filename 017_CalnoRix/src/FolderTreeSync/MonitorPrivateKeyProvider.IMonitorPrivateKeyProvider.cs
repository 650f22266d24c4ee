/*
 * Fetches a private key from a monitor's key set. It finds the monitor's cluster node, opens a
 * GetKeysService client on it, loads the key data by id, and returns the last key if that data
 * exists and is not expired. Each failed check throws a ValidateCredentialsException carrying its
 * own error code.
 */
using System;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.Enums;

namespace FolderTreeSync
{
	internal class MonitorPrivateKeyProvider : IMonitorPrivateKeyProvider
	{
		static readonly ILog Log = LogManager.GetLogger("MonitorPrivateKeyProvider");
        private readonly MonitorCluster cluster;

        public MonitorPrivateKeyProvider(MonitorCluster monitorCluster)
        {
            cluster = monitorCluster;
        }

        public string GetPrivateKey(string monitorId, string keysId)
		{
			try
			{
				ClusterNode node = cluster.Nodes.GetNode(monitorId);
				if (node == null)
				{
					throw new ValidateCredentialsException(ValidateCredentialsErrorCode.MonitorNotFound, "Monitor Not Found " + monitorId);
				}
				// The using block disposes the client on every exit, including the validation
				// throws below it.
				using(IClient<IGetKeysService> client = node.GetOrCreateClient<IGetKeysService>("GetKeysService", false)) {
				IGetKeysService keysService = ((client != null) ? client.Proxy : null);
				if (keysService == null)
				{
					throw new ValidateCredentialsException(ValidateCredentialsErrorCode.MonitorUnreachable, "Could not establish a proper WCF connection for " + monitorId);
				}
				KeysData keysData = keysService.GetKeysData(keysId);
				if (keysData == null)
				{
					throw new ValidateCredentialsException(ValidateCredentialsErrorCode.KeyNotFound, "Could not find key pair for the supplied Id: " + keysId);
				}
				if (keysData.IsExpired())
				{
					throw new ValidateCredentialsException(ValidateCredentialsErrorCode.KeyExpired, "Key Id: " + keysId + " is Expired!");
				}
				// Takes the final entry of Keys. If Keys is empty, Last throws
				// InvalidOperationException, which is also logged and rethrown.
				return keysData.Keys.Last();
				}
			}
			catch (Exception exc)
			{
				Log.Error("Error while getting private key due to: " + exc.Message, exc);
				// A bare throw rethrows the same exception, so the caller keeps its stack trace
				// and error code.
				throw;
			}
		}
	}
}
