/*
 * Client-side token source bound to one node address. It resolves which monitor id to claim,
 * obtains a token from that node's MonitorAuthenticationService, and keeps the token in the
 * cluster store keyed by the address. The Token property reads and writes that store, so every
 * instance built for the same address sees the same token. GenerateToken fills the store and
 * EliminateToken clears it.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    /// <summary>
    /// Obtains monitor authentication tokens for a node address and keeps them in the cluster's token store.
    /// Note that all instances of this class share the same static lock object.
    /// </summary>
    public class TokenGeneratorClientSideByAddress : ITokenGeneratorClientSide
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("TokenGeneratorClientSideByAddress");
        private readonly IServiceFactory m_serviceFactory;
        private readonly MonitorCluster m_cluster;

        public TokenGeneratorClientSideByAddress(IClusterController controller, string baseAddress, string targetId = null)
        {
            IMonitorsConfigurationListener mcl = controller.FindComponent<IMonitorsConfigurationListener>();

            m_cluster = controller.Cluster;
            m_serviceFactory = m_cluster.ServiceFactory;
            BaseAddress = baseAddress;
            TargetMonitorId = targetId;

            // When no target id is given, the id comes from the first configured monitor whose
            // "FQDN:Port" equals baseAddress, ignoring case, and it stays null when nothing
            // matches. Example: "node1:8080" matches a monitor with ServrFQDN "NODE1" and Port
            // 8080.
            if (string.IsNullOrEmpty(targetId) == true)
            {
                TargetMonitorId = mcl.GetMonitors()
                                               .FirstOrDefault(item => string.Compare(baseAddress, $"{item.ServrFQDN}:{item.Port}", StringComparison.OrdinalIgnoreCase) == 0)?
                                               .ClientId;
            }
        }

        /// <summary>
        /// Static, so token generation is serialized across every instance, not only across those
        /// that share an address.
        /// </summary>
        private static object lockSynchObject = new object();
        private string m_baseAddress;
        private string m_targetMonitorId;


        public string BaseAddress
        {
            get
            {
                return m_baseAddress;
            }

            set
            {
                m_baseAddress = value;
            }
        }

        /// <summary>
        /// Monitor Id of the Server talking to
        /// </summary>
        public string TargetMonitorId
        {
            get
            {
                return m_targetMonitorId;
            }

            set
            {
                m_targetMonitorId = value;
            }
        }

        public string Token
        {
            get
            {
                return m_cluster.TryGetTokenForNodeAddress(BaseAddress);
            }

            set
            {
                m_cluster.StoreToken(BaseAddress, value);
            }
        }

        public MonitorAuthStats TokensStats
        {
            get
            {
                return m_cluster.TokensStats;
            }
        }

        /// <summary>
        /// Creates a Token.
        ///
        /// Note that when a token is created, we also store it in the cluster in order to share it later with other services of this monitor.
        /// </summary>
        /// <returns>The created token</returns>
        public string GenerateToken()
        {
            try
            {
                lock (lockSynchObject)
                {
                    // Re-checked inside the lock: a caller that waited while another thread
                    // obtained the token returns the stored one instead of requesting a second.
                    if (Token.IsNullOrEmpty() == false)
                    {
                        return Token;
                    }

                    // Example: BaseAddress "node1:8080" gives
                    // "node1:8080/MonitorAuthenticationService".
                    IClient<IAuthenticationService> authenticationServiceProxyClient = m_serviceFactory.CreateClient<IAuthenticationService>(BaseAddress + "/MonitorAuthenticationService", null);

                    // A null TargetMonitorId yields "monitor= created=…", which the server's
                    // TryUnwrap rejects as an invalid claim format.
                    MonitorAuthenticationClaim claim = new MonitorAuthenticationClaim() { MonitorId = TargetMonitorId };

                    claim.GenerateClaimFromString(m_cluster.AuthProvider);

                    TokenGettingResult result = authenticationServiceProxyClient.Proxy.GetToken(claim);

                    if (result.Success == false)
                    {
                        // A refused claim surfaces as an exception carrying the server's Reason;
                        // it is logged and rethrown below.
                        throw new Exception(result.Reason);
                    }

                    m_cluster.StoreToken(BaseAddress, result.Token);
                    return result.Token;
                }
            }
            catch (Exception exception)
            {
                log.Error($"Exception at AddressBasedTokenGeneratorClientForConsole.AddressBasedTokenGeneratorClientForConsole(). StackTrace={exception.StackTrace} Message={exception.Message}.");
                throw;
            }
        }

        public bool EliminateToken(string token)
        {
            if (token != null)
            {
                // Only the token currently stored for this address is removed, so a stale token
                // from an older request cannot clear a newer one. A null or mismatched token
                // returns false.
                if (token == Token)
                {
                    MonitorCluster cluster = (MonitorCluster)m_cluster;
                    return cluster.RemoveToken(token);
                }
            }

            return false;
        }
    }
}
