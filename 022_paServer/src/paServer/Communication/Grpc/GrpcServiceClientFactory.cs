/*
 * Builds the typed gRPC service clients that talk to one server over a single TLS channel, which
 * is created lazily on first use and shut down on Dispose. Before that channel exists, the factory
 * resolves the proxy for the server URI. It then probes the server over HTTPS with HttpClient to
 * capture its certificate and judge it under the configured validation level. The accepted
 * certificate becomes the channel's trusted root. Every Create method except
 * CreateServerVersionsClient first checks the server's advertised versions, so SetServerVersions
 * must be called before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using paServer.Communication.Abstractions;
using ZalriVio.Communication.Grpc;
using ZalriVio.Communication.Grpc.v1;
using Grpc.Core;
using log4net;
using paServer.Communication.Abstractions.Exceptions;
using CalnoRix.ZalriVio.Communication;
using CalnoRix.ZalriVio.Communication.Outbound;
using CalnoRix.ZalriVio.Communication.Outbound.Extensions;

namespace paServer.Communication.Grpc
{
    public class GrpcServiceClientFactory : IServiceClientFactory, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger(nameof(GrpcServiceClientFactory));

        /// <summary>
        /// Stays null until SetServerVersions is called; every version-checked Create method throws
        /// InvalidOperationException while it is null or empty.
        /// </summary>
        private ServerVersionsData m_serverVersions;

        private readonly MonitorEndpointData _endpointData;

        private readonly IWebProxy _proxy;

        private readonly CertificateValidationLevel _certificateValidationLevel;

        /// <summary>
        /// Uses Lazy in its default thread-safe mode, so CreateChannel runs at most once, on the
        /// first .Value. If it throws, that exception is cached and rethrown on every later access.
        /// Dispose sets this field to null.
        /// </summary>
        private Lazy<global::Grpc.Core.Channel> _channel;

        /// <summary>
        /// Runs once per process, before the first instance is made. It sets GRPC_DNS_RESOLVER and
        /// builds an insecure channel to localhost that is not kept, so both happen before any real
        /// channel is created.
        /// </summary>
        static GrpcServiceClientFactory()
        {
            Environment.SetEnvironmentVariable("GRPC_DNS_RESOLVER", "native");
            new global::Grpc.Core.Channel("localhost", ChannelCredentials.Insecure);
        }

        public GrpcServiceClientFactory(
            MonitorEndpointData endpointData,
            IWebProxy proxy,
            CertificateValidationLevel certificateValidationLevel)
        {
            _endpointData = endpointData ?? throw new ArgumentNullException(nameof(endpointData));
            _proxy = proxy;
            _certificateValidationLevel = certificateValidationLevel;
            // Nothing touches the network here; the proxy lookup, certificate probe and channel
            // build all wait for the first client that needs the channel.
            _channel = new Lazy<global::Grpc.Core.Channel>(CreateChannel);
        }

        /// <summary>
        /// Holds the proxy last chosen by SetupProxy, or null for none. GetCertificate attaches it
        /// to ServiceCallFailedException so that failures report which proxy was in use.
        /// </summary>
        private string ProxyAddress { get; set; }

        public IBrokerProviderClient CreateBrokerProviderClient()
        {
            if (IsServiceVersionSupported(
                    "BrokerProviderService",
                    "v1"))
            {
                return new GrpcBrokerProviderClient(
                    new BrokerProviderService.BrokerProviderServiceClient(_channel.Value));
            }

            throw new InvalidOperationException($"The server {_endpointData.ServerAddress} doesn't support BrokerProviderService");
        }

        public IConnectionBrokerClient CreateConnectionBrokerClient()
        {
            if (IsServiceVersionSupported(
                    "ConnectionBrokerService",
                    "v1"))
            {
                return new GrpcConnectionBrokerClient(
                    new ConnectionBrokerService.ConnectionBrokerServiceClient(_channel.Value));
            }

            throw new InvalidOperationException($"The server {_endpointData.ServerAddress} doesn't support ConnectionBrokerService");
        }

        public IAgentConnectionServiceClient CreateAgentConnectionServiceClient()
        {
            if (IsServiceVersionSupported(
                    "AgentConnectionService",
                    "v1"))
            {
                return new GrpcAgentConnectionServiceClient(
                    new AgentConnectionService.AgentConnectionServiceClient(
                        _channel.Value));
            }

            throw new InvalidOperationException($"The server {_endpointData.ServerAddress} doesn't support AgentConnectionService");
        }

        private bool IsServiceVersionSupported(string serviceName, string expectedVersion)
        {
            // A null versions object, a null map and an empty map all count as not initialized and
            // throw, rather than reporting the service as unsupported.
            if (m_serverVersions?.ServerVersions?.Any() != true)
            {
                throw new InvalidOperationException("gRPC server versions were not initialized");
            }

            // Example: with SecurityService mapped to {"v1","v2"}, asking for
            // ("SecurityService","v1") returns true. A missing service name, or a list without
            // "v1", returns false, and the caller then throws its own InvalidOperationException.
            return m_serverVersions.ServerVersions.TryGetValue(serviceName, out var supportedVersions)
                   && supportedVersions.Contains(expectedVersion);
        }

        public IServerVersionsClient CreateServerVersionsClient()
        {
            // Skips the version check, so this client works before SetServerVersions and can fetch
            // the versions that the other Create methods need. It still forces the channel, and
            // with it the certificate probe, into existence.
            return new GrpcServerVersionsClient(new VersionsProvider.VersionsProviderClient(_channel.Value));
        }

        public IMonitorCallback CreateMonitorCallback(
            IAgentService agentService,
            string pat,
            string computerName,
            string monitorAddress,
            TimeSpan? callbacksDelay)
        {
            if (!IsServiceVersionSupported("AgentOperationsService", "v1"))
            {
                throw new InvalidOperationException($"The server {_endpointData.ServerAddress} doesn't support AgentOperationsService");
            }

            // AgentOperationsService and AgentCallbackService must both be offered in v1. The
            // callback object combines the callback stub with this operations client, which
            // carries pat, computer name and monitor address.
            var operationsClient =
                new Core.Grpc.Callback.GrpcMonitorCallbackClient(
                    new AgentOperationsService.AgentOperationsServiceClient(_channel.Value),
                    pat,
                    computerName,
                    monitorAddress);

            if (IsServiceVersionSupported("AgentCallbackService", "v1"))
            {
                return new Core.Grpc.Callback.GrpcMonitorCallback(
                    new AgentCallbackService.AgentCallbackServiceClient(_channel.Value),
                    operationsClient,
                    agentService,
                    callbacksDelay);
            }

            throw new InvalidOperationException($"The server {_endpointData.ServerAddress} doesn't support AgentCallbackService");
        }

        public ISecurityServiceClient CreateSecurityServiceClient()
        {
            if (IsServiceVersionSupported(
                    "SecurityService",
                    "v1"))
            {
                return new Core.Grpc.Client.V1.SecurityServiceClient(
                    new SecurityService.SecurityServiceClient(_channel.Value));
            }

            throw new InvalidOperationException($"The server {_endpointData.ServerAddress} doesn't support SecurityService");
        }

        public void SetServerVersions(ServerVersionsData serverVersions)
        {
            m_serverVersions = serverVersions ?? throw new ArgumentNullException(nameof(serverVersions));
        }

        private global::Grpc.Core.Channel CreateChannel()
        {
            // The channel target and the https URI used for the proxy lookup and the certificate
            // probe share the same host and port, so all of them reach the same endpoint.
            var serverName = $"{_endpointData.ServerAddress}:{OutboundConnectionConstants.ServerPortNumber}";

            var uri = new Uri($"https://{serverName}");

            // Order matters: SetupProxy sets grpc_proxy and ProxyAddress before the probe, whose
            // failures report ProxyAddress, and before the channel is constructed.
            SetupProxy(uri);

            var certificate = GetCertificate(uri);

            var options = new List<ChannelOption>
                          {
                              new ChannelOption(ChannelOptions.MaxReceiveMessageLength, int.MaxValue),
                              new ChannelOption(ChannelOptions.MaxSendMessageLength, int.MaxValue)
                          };

            // SslCredentials takes the probed certificate as its root set, so the channel trusts
            // the certificate the probe accepted instead of the default roots.
            var grpcChannel = new global::Grpc.Core.Channel(serverName, new SslCredentials(certificate), options);
            return grpcChannel;
        }

        private void SetupProxy(Uri uri)
        {
            if (_proxy != null)
            {
                var proxyUri = _proxy.GetProxy(uri);
                var proxyIsBypassed = _proxy.IsBypassed(uri);

                // A proxy is used only when GetProxy returns a URI and IsBypassed is false for
                // this server.
                if (proxyUri != null && !proxyIsBypassed)
                {
                    Log.Info($"Using proxy '{proxyUri}' for gRPC server at {uri}");

                    // grpc_proxy is a process-wide environment variable, so it also affects any
                    // channel the process creates after this point.
                    Environment.SetEnvironmentVariable("grpc_proxy", proxyUri.OriginalString);
                    ProxyAddress = proxyUri.OriginalString;
                    return;
                }
            }

            Log.Info($"Using no proxy for gRPC server at {uri}");

            ProxyAddress = null;

            // Setting an empty string removes grpc_proxy, so a proxy chosen by an earlier factory
            // in this process does not carry over to this channel.
            Environment.SetEnvironmentVariable("grpc_proxy", string.Empty);

        }

        private string GetCertificate(Uri uri)
        {
            string result = null;
            bool isValidCertificate = false;
            Log.Debug($"Getting certificate from gRPC server at {uri} ...");

            // The probe is an ordinary HTTPS GET through the same proxy. Its purpose is to make
            // the TLS handshake run the validation callback, which stores the certificate text and
            // the verdict in the locals.
            using (var httpClientHandler = new HttpClientHandler())
            {
                httpClientHandler.Proxy = _proxy;
                httpClientHandler.UseProxy = _proxy != null;
                httpClientHandler.ClientCertificateOptions = ClientCertificateOption.Manual;
                httpClientHandler.ServerCertificateCustomValidationCallback = (
                    message,
                    certificate,
                    chain,
                    errors) =>
                {
                    ValidateCertificate(certificate, chain, errors, out result, out isValidCertificate);
                    // Returning the verdict makes HttpClient abort the handshake for a rejected
                    // certificate. That abort surfaces as HttpRequestException, which is swallowed
                    // below, while result already holds the certificate text.
                    return isValidCertificate;
                };

                using (var httpClient = new HttpClient(httpClientHandler))
                {
                    try
                    {
                        using (var response = httpClient.GetAsync(uri).GetAwaiter().GetResult())
                        {
                        }
                    }
                    catch (HttpRequestException)
                    {
                        // Ignore an exception of an actual request, because our goal here is to just check the certificate
                    }
                }
            }

            // result stays null when the callback never ran, for example when the host or proxy is
            // unreachable, or when no certificate was received. Both cases are reported as an
            // access failure.
            if (result == null)
            {
                var message = $"Failed to access gRPC server at {uri}";
                Log.Error(message);
                throw new ServiceCallFailedException(message, ProxyAddress);
            }

            Log.Debug($"Got certificate from gRPC server at {uri}");

            if (!isValidCertificate)
            {
                throw new ServiceCallFailedException(
                    "gRPC server certificate is not valid",
                    ProxyAddress);
            }

            Log.Info("gRPC server certificate is valid");

            return result;
        }

        private void ValidateCertificate(
            X509Certificate2 certificate,
            X509Chain chain,
            SslPolicyErrors errors,
            out string certificateText,
            out bool isValidCertificate)
        {
            certificateText = certificate?.ExportCertificate();

            Log.Debug($"SSL policy errors for gRPC server certificate: {errors}");

            var allowedErrors = GetAllowedSslPolicyErrors(_certificateValidationLevel);

            // Clears each tolerated flag from the reported errors. Example: at level SelfSigned,
            // errors RemoteCertificateChainErrors | RemoteCertificateNameMismatch leave
            // RemoteCertificateNameMismatch, so the certificate fails; with only the chain error
            // it passes. Level None tolerates no errors at all.
            var disallowedErrors = errors;
            foreach (var allowedError in allowedErrors)
            {
                disallowedErrors &= ~allowedError;
            }

            if (disallowedErrors == SslPolicyErrors.None)
            {
                isValidCertificate = true;
                return;
            }

            Log.Error($"SSL policy for gRPC server certificate is violated: {disallowedErrors}");

            isValidCertificate = false;

            // Chain details are logged only when chain errors are themselves disallowed, as lines
            // such as "1. UntrustedRoot: '...'".
            if (disallowedErrors.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors))
            {
                if (chain?.ChainStatus?.Any() == true)
                {
                    var statuses = string.Join(
                        Environment.NewLine,
                        chain.ChainStatus
                             .Select(
                                 (s, i) => $"{i + 1}. {s.Status}: '{s.StatusInformation}'"));
                    Log.Error($"Certificate chain status: {statuses}");
                }
            }
        }

        /// <summary>
        /// This is an iterator, so an unsupported level throws NotSupportedException only when the
        /// foreach in ValidateCertificate enumerates it inside the TLS callback, not at the call.
        /// </summary>
        private static IEnumerable<SslPolicyErrors> GetAllowedSslPolicyErrors(
            CertificateValidationLevel certificateValidationLevel)
        {
            switch (certificateValidationLevel)
            {
                case CertificateValidationLevel.None:
                    yield break;
                case CertificateValidationLevel.SelfSigned:
                    yield return SslPolicyErrors.RemoteCertificateChainErrors;
                    break;
                default:
                    throw new NotSupportedException(
                        $"Certificate validation level is not supported: {certificateValidationLevel}");
            }
        }
        public void Dispose()
        {
            // Only a channel that was actually created is shut down, so an unused factory does no
            // network work here. Shutdown failures are logged, not rethrown.
            if (_channel?.IsValueCreated == true)
            {
                try
                {
                    Log.Debug("Shutting down gRPC channel ...");
                    _channel.Value.ShutdownAsync().GetAwaiter().GetResult();
                    Log.Debug("gRPC channel was shut down");
                }
                catch (Exception ex)
                {
                    Log.Error("Shutting down gRPC channel failed", ex);
                }
            }

            _channel = null;
        }
    }
}
