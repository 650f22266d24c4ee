/*
 * Opens agent channels to virtual agents by asking a directory service to start the agent and then
 * connecting a gateway to the address the directory returns. OpenChannel polls the directory until
 * the agent is ready or reports a URL, opens the gateway, and records it by DNS name in a
 * weak-reference table guarded by a lock. The TryGetExistingConnectivity overloads read that table
 * so a caller can reuse a channel that still answers. A periodic sweep drops entries whose channel
 * has been garbage collected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using CalnoRix.ZalriVio.Client.Virtual.VirtualAgenManager;
using CalnoRix.ZalriVio.Communication.Services;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.WCF;


namespace CalnoRix.ZalriVio.Client.Virtual.ChannelFactory
{

    public class VirtualTcpChannelFactory : IAgentChannelFactory
    {
        private readonly IVirtualSettings _settings;

        /// <summary>
        /// Creates the identity, restriction and permission helpers, reads the directory address
        /// once from the settings, and leaves encryption not enforced.
        /// </summary>
        public VirtualTcpChannelFactory(IVirtualSettings settings)
        {
            _settings = settings;

            UserIdentity = new ConnectionUserIdentityProvider();
            RestrictionValidator = new VirtualAgentConnectionRestrictionValidator();
            ConnectionPermissionsEvaluator = new VirtualConnectionPermissionEvaluator();

            DirectoryUri = settings.GetVirtualSettings().ServiceAddress;
            EnforceEncryption = false;
        }
        
        /// <summary>
        /// The service address of VirtualAgentDirectory service.
        /// </summary>       
        public string DirectoryUri { get; set; }

        /// <inheritdoc />
        public IConnectionUserIdentityProvider UserIdentity { get; private set; }

        /// <inheritdoc />
        public IAgentConnectionRestrictionValidator RestrictionValidator { get; private set; }

        /// <inheritdoc />
        public IConnectionPermissionEvaluator ConnectionPermissionsEvaluator { get; private set; }

        public bool EnforceEncryption { get; set; }

        /// <summary>
        /// Local channels return at once, without contacting the directory or being recorded in the
        /// connection table; null options fall back to the defaults, which supply the open timeout.
        /// </summary>
        public IAgentChannel OpenChannel(string dnsName, int port, WCF.IpaClientCallBack callback, OpenChannelOptions options = null)
        {
            if (options != null)
            {
                if (options.IsLocalChannel)
                {
                    return new LocalChannel(callback);
                }
            }

            options ??= OpenChannelOptions.Default;

            var binding = Utils.AuthenticatebleBinding;
            binding.OpenTimeout = options.OpenTimeout;

            var virtualDirectoryChannel = ChannelFactory<IVirtualAgentDirectory>.CreateChannel(binding, new EndpointAddress(DirectoryUri));

            var info = new VirtualAgentConnectionInfo();
            info.FQDN = dnsName;
            // The short name is the first dot-separated label, so "abc.def" gives "abc"; a name
            // starting with a dot, such as ".abc", yields an empty first label and falls back to
            // the full name.
            info.Name = dnsName.Split('.').FirstOrDefault();
            if (string.IsNullOrEmpty(info.Name))
            {
                info.Name = dnsName;
            }
            info.PrefferedStationType = StationType.VDIPA;
            info.VersionNumber = Utils.Version.ToString();

            var sw = Stopwatch.StartNew();

            // Polls every 300 ms until the directory reports the agent ready or returns a URL;
            // once more than 60 seconds have passed, a TimeoutException is thrown.
            while (true)
            {
                // Set on each pass because the directory's reply replaces info, and the next
                // request is built from that reply.
                info.SupportAsync = true;
                info = virtualDirectoryChannel.StartVirtualAgent(info);
                if (info.IsReady)
                {
                    break;
                }

                if (!string.IsNullOrEmpty(info.FullUrl))
                {
                    break;
                }

                if (sw.Elapsed.TotalSeconds > 60)
                {
                    throw new TimeoutException("Virtual agent was not loaded on timely fashion.");
                }

                Thread.Sleep(300);
            }

            EndpointAddress directAddress = new EndpointAddress(new Uri(info.FullUrl));

            var gateway = new WCF.paClientSideGatway(new InstanceContext(callback), binding, directAddress, false);
            gateway.Open();

            // Weak references keep the table from holding a gateway alive; a later open for the
            // same name, compared case-insensitively, replaces the entry.
            lock (_connections)
            {
                _connections[dnsName] = new WeakReference<IAgentChannel>(gateway);
                CleanUpDeadConnections();
            }

            return gateway;
        }

        private readonly Dictionary<string, WeakReference<IAgentChannel>> _connections = new Dictionary<string, WeakReference<IAgentChannel>>(StringComparer.InvariantCultureIgnoreCase);
        private int _cleanupCounter;

        /// <summary>
        /// Runs under the caller's lock and sweeps only on every twentieth registration (20, 40,
        /// ...); the ToList snapshot allows removal without changing the dictionary being
        /// enumerated.
        /// </summary>
        private void CleanUpDeadConnections()
        {
            _cleanupCounter++;
            if (_cleanupCounter % 20 == 0)
            {
                foreach (var key in _connections.ToList())
                {
                    if (!key.Value.TryGetTarget(out var ch))
                    {
                        _connections.Remove(key.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the channel under the lock but checks liveness outside it, so a slow remote call
        /// does not block other threads; an unknown name, a collected or dead channel, or any
        /// exception gives false with null info.
        /// </summary>
        public bool TryGetExistingConnectivity(string dnsName, int port, out cuAgentInfo agentInfo)
        {
            IAgentChannel existingConnection = null;
            lock (_connections)
            {
                _connections.GetValueOrDefault(dnsName)?.TryGetTarget(out existingConnection);
                if (existingConnection == null)
                {
                    agentInfo = null;
                    return false;
                }
            }

            try
            {
                //we don't use here async IsAlive as this method is anyway a blocking one
                if (existingConnection.IsAlive().GetAwaiter().GetResult())
                {
                    agentInfo = existingConnection.GetAgentInfo();
                    return true;
                }
            }
            catch (Exception)
            {
            }

            agentInfo = null;
            return false;
        }

        /// <summary>
        /// Same lookup and liveness rules as the overload above, returning the extended agent info
        /// instead.
        /// </summary>
        public bool TryGetExistingConnectivity(string dnsName, int port, out cuAgentInfoEx agentInfo)
        {
            IAgentChannel existingConnection = null;
            lock (_connections)
            {
                _connections.GetValueOrDefault(dnsName)?.TryGetTarget(out existingConnection);
                if (existingConnection == null)
                {
                    agentInfo = null;
                    return false;
                }
            }

            try
            {
                //we don't use here async IsAlive as this method is anyway a blocking one
                if (existingConnection.IsAlive().GetAwaiter().GetResult())
                {
                    agentInfo = existingConnection.GetAgentInfoEx();
                    return true;
                }
            }
            catch (Exception)
            {
            }

            agentInfo = null;
            return false;
        }
    }
}
