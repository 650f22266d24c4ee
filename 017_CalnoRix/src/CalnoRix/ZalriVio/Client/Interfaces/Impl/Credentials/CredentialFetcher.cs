/*
 * Looks up the private key paired with a public key by asking a monitor node in the cluster
 * through its "GetKeysService" client. Each failure point throws ValidateCredentialsException with
 * its own error code so callers can tell the cases apart: unknown monitor id, no usable proxy, no
 * key data, or an expired key.
 */
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.RemoteDataAccess;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Credentials
{
    public class CredentialFetcher : ICredentialFetcher
    {
        private MonitorCluster _cluster;
        public CredentialFetcher(MonitorCluster cluster)
        {
            _cluster = cluster;
        }
        public string GetPrivateKey(string monitorId, string publicKey)
        {
            ClusterNode node = _cluster.Nodes.GetNode(monitorId);
            if (node == null)
            {
                throw new ValidateCredentialsException(ValidateCredentialsErrorCode.MonitorNotFound, $"Monitor Not Found {monitorId}");
            }

            // The using block disposes the client on every exit path, including the throws below.
            using (var cli = node.GetOrCreateClient<IGetKeysService>("GetKeysService", false))
            {
                // The null-conditional covers both a null client and a client whose Proxy is null,
                // and both are reported as unreachable.
                var channel = cli?.Proxy;
                if (channel == null)
                {
                    throw new ValidateCredentialsException(ValidateCredentialsErrorCode.MonitorUnreachable, $"Could not establish a proper WCF connection for {monitorId}");
                }

                KeysData keyData = channel.GetKeysData(publicKey);
                if (keyData == null)
                {
                    throw new ValidateCredentialsException(ValidateCredentialsErrorCode.KeyNotFound, $"Could not find key pair for the supplied Id: {publicKey}");
                }

                if (keyData.IsExpired())
                {
                    throw new ValidateCredentialsException(ValidateCredentialsErrorCode.KeyExpired, $"Key Id: {publicKey} is Expired!");
                }
                // Last() throws InvalidOperationException if Keys is empty, and that exception is
                // not wrapped in ValidateCredentialsException.
                return keyData.Keys.Last();
            }

        }


    }
}
