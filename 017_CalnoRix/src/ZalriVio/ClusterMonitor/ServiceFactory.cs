/*
 * Builds WCF hosts and client proxies that share a TLS binding, a certificate-based identity and
 * optional stats and token-authentication behaviours. CreateService hosts a given instance at the
 * scheme-prefixed address, optionally throttled from a registry setting, and returns it wrapped in
 * Service. CreateClient opens a channel to such an address and returns it wrapped in Client. Both
 * paths reuse one cached stats inspector per contract type.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Security.Certificate;
using CalnoRix.ZalriVio;
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.Extensions;
using System.Linq;
using Microsoft.Win32;
using CalnoRix.ZalriVio.Stats;
using FolderTreeSync;
using IService = ZalriVio.ClusterMonitor.Shared.Interfaces.IService;

namespace ZalriVio.ClusterMonitor
{
    public class ServiceFactory : IServiceFactory
    {
        /// <summary>
        /// Keyed by contract type, so every host and client this factory creates for the same
        /// contract shares one WcfStatsInspector.
        /// </summary>
        private ConcurrentDictionary<Type, WcfStatsInspector> _errorHandlers = new ConcurrentDictionary<Type, WcfStatsInspector>();

        public ServiceFactory()
        {
        }

        /// <summary>
        /// Machine name plus the USERDNSDOMAIN variable. If that variable is unset, the result ends
        /// in a bare dot, for example "HOST.".
        /// </summary>
        public string LocalHostAddress => $"{Environment.MachineName}.{Environment.GetEnvironmentVariable("USERDNSDOMAIN")}";

        public IService CreateService<TInterface>(string address, TInterface instance, ITokenGeneratorServerSide tokenGeneratorServerSide = null)
        {
            // Passing an instance makes the host serve that single object, which Service later
            // reports as SingletonInstance.
            var host = new ServiceHost(instance);
            string adressWithProtocol = Binding.Scheme + "://" + address;
            // The first implemented interface that carries ServiceContractAttribute becomes the
            // contract. First throws if there is none.
            var interfaceType = instance.GetType().GetInterfaces().First(m => Attribute.IsDefined(m, typeof(ServiceContractAttribute)));
            var se = host.AddServiceEndpoint(interfaceType, Binding, adressWithProtocol);

            host.Credentials.ServiceCertificate.Certificate = new CertificateManager().GetMonitorCertificate("dorveTia");
            SetMaxConcurrency(host);

            try
            {
                // Stats interception is skipped if any service contract interface of the instance
                // carries IgnoreInterceptionAttribute, not only the one chosen above.
                if (instance.GetType().GetInterfaces().Where(m => Attribute.IsDefined(m, typeof(ServiceContractAttribute)) && IgnoreInterceptionAttribute.IsDefined(m)).Count() == 0)
                {
                    var behavior = _errorHandlers.GetOrAdd(interfaceType, m => new WcfStatsInspector(m));
                    host.Description.Behaviors.Add(new ServiceMonitorBehavior(behavior));
                }

                if (!TokensIgnoreAttribute.IsDefined(interfaceType))
                {
                    var inspector = new MonitorAuthenticationMessageInspector();
                    inspector.TokenGeneratorServerSide = tokenGeneratorServerSide;
                    host.Description.Behaviors.Add(new MonitorAuthenticationBehavior(inspector));
                }

                host.Open();
            }
            catch (Exception ex)
            {
                // Any failure while adding behaviours or opening the host is rethrown with the
                // contract and full address, keeping the cause as the inner exception.
                throw new Exception($"Opening host of WCF service \"{interfaceType}\" at \"{adressWithProtocol}\" had failed.{Environment.NewLine}", ex);
            }

            return new Service(host, address);
        }

        private void SetMaxConcurrency(ServiceHost host)
        {
            // A value of -1 means no throttling change. Registry values of 1 or less, a missing
            // key and any read or conversion error all leave it at -1.
            int maxConnections = -1;
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"S-1-5-20\Software\CalnoRix\ZalriVio\MonitorSvc"))
                {
                    if (key != null)
                    {
                        object val = key.GetValue("maxConnections", null);
                        if (val != null)
                        {
                            int tryMaxConnections;
                            if ((tryMaxConnections = Convert.ToInt32(val)) > 1)
                                maxConnections = tryMaxConnections;
                        }
                    }
                }
            }
            catch { }

            if (maxConnections > 0)
            {
                int value = maxConnections;
                ServiceThrottlingBehavior st = host.Description.Behaviors.Find<ServiceThrottlingBehavior>();
                if (st == null)
                {
                    st = new ServiceThrottlingBehavior();
                    // For example, maxConnections 10 gives 20 concurrent calls and 10 sessions. A
                    // throttling behaviour that is already present is left untouched.
                    st.MaxConcurrentCalls = value * 2;
                    st.MaxConcurrentSessions = value;
                    host.Description.Behaviors.Add(st);
                }
            }
        }

        public IClient<TInterface> CreateClient<TInterface>(string address, ITokenGeneratorClientSide tokenGen = null)
        {
            var dnsEndpointID = new DnsEndpointIdentity("dorveTia");
            var factory = new ChannelFactory<TInterface>(Binding, new EndpointAddress(new Uri(Binding.Scheme + "://" + address), dnsEndpointID));
            factory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;

            var interfaceType = typeof(TInterface);
            var ignoreInterception = IgnoreInterceptionAttribute.IsDefined(typeof(TInterface));

            TraceMessageTimeInspector traceMessageTimeInspector = null;
            if (!ignoreInterception)
            {
                var wcfErrorHandlerBehavior = _errorHandlers.GetOrAdd(interfaceType, m => new WcfStatsInspector(m));
                factory.Endpoint.EndpointBehaviors.Add(new ServiceMonitorBehavior(wcfErrorHandlerBehavior));

                traceMessageTimeInspector = new TraceMessageTimeInspector();
                factory.Endpoint.EndpointBehaviors.Add(new TraceInspectorEndpointBehavior(traceMessageTimeInspector));
            }

            if (!TokensIgnoreAttribute.IsDefined(interfaceType))
            {
                var inspector = new MonitorAuthenticationMessageInspector();
                inspector.TokenGeneratorClientSide = tokenGen;
                factory.Endpoint.EndpointBehaviors.Add(new MonitorAuthenticationBehavior(inspector));
            }

            // The channel is opened before it is wrapped, so the returned Client starts in the
            // Opened state when this call succeeds.
            var proxy = factory.CreateChannel();
            ((IClientChannel)proxy).Open();

            // A fresh inspector is supplied when interception is off, so Client always gets one
            // even though it is not attached to the endpoint.
            return new Client<TInterface>(proxy, proxy as ICommunicationObject, address, traceMessageTimeInspector ?? new TraceMessageTimeInspector());
        }

        private Binding Binding
        {
            get
            {
                // Each read applies an int.MaxValue reader depth and the TLS requirement. Both
                // create methods read this property more than once, for the scheme and for the
                // endpoint.
                var binding = Utils.AuthenticatebleBinding;
                binding.ReaderQuotas.MaxDepth = int.MaxValue;
                return binding.RequireTLS();
            }
        }
    }
}
