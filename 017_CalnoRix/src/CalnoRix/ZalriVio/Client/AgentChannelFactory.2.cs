/*
 * Opens a client channel to an agent by DNS name and port, or returns a LocalChannel with no
 * network call when the options ask for one. For remote agents a plain channel is opened and
 * pinged first, and it is the result when EnforceEncryption is off. Otherwise the agent's reported
 * info decides. An agent without encrypted-channel support is recorded as NoSupport and rejected.
 * For a supporting agent the plain channel is closed and replaced by a transport-encrypted one on
 * the "/v2" path, which is also pinged before it is returned.
 */
using Polly;
using CalnoRix.ZalriVio.WCF;
using System;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Configuration;
using ZalriVio.Auditing.Agent.Abstractions.Metrics;

namespace CalnoRix.ZalriVio.Client
{
    public partial class AgentChannelFactory : IAgentChannelFactory, IAgentChannelMetricsLogger
    {
        /// <summary>
        /// Returns an encrypted channel - decrypting agent messages and encrypting our requests.
        /// </summary>
        private async Task<paClientSideGatway> CreateEncryptedChannel(string dnsName, int port, CallbackInstance callback, OpenChannelOptions options)
        {
            var binding = ZalriVio.Utils.AuthenticatebleBinding;
            binding.OpenTimeout = options.OpenTimeout;
            // The encrypted endpoint differs from the plain one only by the trailing "/v2"
            // segment, so dnsName "host1" and port 8000 give "<scheme>://host1:8000/<service>/v2".
            var scheme = $"{binding.Scheme}://{dnsName}:{port}/{GetServiceName()}/v2";

            // Transport encrypted and unauthenticated.
            binding.Security.Mode = SecurityMode.Transport;
            // No client credential is sent, and every message is signed and encrypted by the
            // transport layer.
            binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
            binding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign;

            try
            {
                var identity = new DnsEndpointIdentity("cuAgent");
                var endpoint = new EndpointAddress(new Uri(scheme), identity);

                var channelFactory = new paClientSideGatway(new InstanceContext(callback), binding, endpoint, true);
                channelFactory.ChannelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode =
                    X509CertificateValidationMode.None;

                var channel = channelFactory;
                // The ping runs inside the try, so an unreachable agent or a failed handshake
                // lands in the catch and is recorded as EncError and wrapped like any other setup
                // error.
                await PingAsync(channel).ConfigureAwait(false);
                return channel;
            }
            catch (Exception ex)
            {
                this.UpdateAgentEncUsecase(dnsName, AgentEncUsecase.EncError);
                // The original exception is kept as the inner exception of the
                // ENCRYPT_CONNECTION_ERROR wrapper.
                throw new Exception(ENCRYPT_CONNECTION_ERROR, ex);
            }
        }

        /// <summary>
        /// Creates an unencrypted channel.
        /// </summary>
        private async Task<paClientSideGatway> CreateChannel(string dnsName, int port, CallbackInstance callback, OpenChannelOptions options)
        {
            var binding = ZalriVio.Utils.AuthenticatebleBinding;
            binding.OpenTimeout = options.OpenTimeout;
            var endpoint = new EndpointAddress(
                new Uri($"{binding.Scheme}://{dnsName}:{port}/{GetServiceName()}"));

            var channel = new paClientSideGatway(new InstanceContext(callback), binding, endpoint, false);

            await PingAsync(channel).ConfigureAwait(false);
            return channel;
        }

        /// <summary>
        /// Opens a channel to the agent and returns it.
        /// </summary>
        public async Task<IAgentChannel> OpenChannelAsync(string dnsName, int port, CallbackInstance callback, OpenChannelOptions options)
        {
            m_Logger.Debug($"event_name=openingAgentChannelAsync dnsName={dnsName} port={port}");

            // A local channel skips the network entirely, while null options fall through to the
            // remote path and are defaulted below.
            if (options != null && options.IsLocalChannel)
            {
                return new LocalChannel(callback);
            }

            if (options == null)
            {
                options = OpenChannelOptions.Default;
            }

            // The plain channel is opened even when encryption is enforced, because the agent's
            // encryption support can only be learned through it.
            var result = await CreateChannel(dnsName, port, callback, options).ConfigureAwait(false);

            if (!EnforceEncryption)
            {
                return result;
            }

            // Agents running outdated agent version do not support encryption.
            if (!result.GetAgentInfo().EncryptedChannel)
            {
                this.UpdateAgentEncUsecase(dnsName, AgentEncUsecase.NoSupport);
                throw new Exception(ENCRYPT_ERROR);
            }

            // The probing channel is closed before the encrypted one is opened, so the caller
            // receives a single open channel.
            await CloseChannelAsync(result).ConfigureAwait(false);

            return await CreateEncryptedChannel(dnsName, port, callback, options).ConfigureAwait(false);
        }
    }
}
