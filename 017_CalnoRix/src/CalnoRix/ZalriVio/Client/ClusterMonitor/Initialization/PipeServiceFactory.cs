using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text.RegularExpressions;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization
{
    public class PipeServiceFactory : IServiceFactory
    {
        /// <summary>
        /// Passing null makes LocalHostAddress fall back to the machine name joined with
        /// USERDNSDOMAIN.
        /// </summary>
        public PipeServiceFactory(string localBaseAddress = null)
        {
            internalLocalHostAddress = localBaseAddress;
        }

        /// <summary>
        /// Read only while a channel or host is being built, so changing it later does not affect
        /// channels or hosts already open.
        /// </summary>
        public bool SupportTokens { get; set; }
        
        private string internalLocalHostAddress;

        /// <summary>
        /// Example: machine NODE1 with USERDNSDOMAIN CORP.LOCAL gives "NODE1.CORP.LOCAL". If the
        /// variable is unset, it is interpolated as empty and the result is "NODE1.".
        /// </summary>
        public string LocalHostAddress => internalLocalHostAddress ?? $"{Environment.MachineName}.{Environment.GetEnvironmentVariable("USERDNSDOMAIN")}";


        public IClient<TInterface> CreateClient<TInterface>(string address, ITokenGeneratorClientSide tokenGen = null)
        {
            // Address is passed by ref, so the returned Client records the rewritten pipe path
            // rather than the caller's original string.
            var clientInstance = CreateUnderlyingChannel<TInterface>(ref address, tokenGen);
            return new Client<TInterface>(clientInstance, clientInstance as ICommunicationObject, address, new TraceMessageTimeInspector());
        }

        /// <summary>
        /// Overload without a token generator. The rewritten address stays in the local copy and is
        /// not returned.
        /// </summary>
        public TInterface CreateUnderlyingChannel<TInterface>(string address)
        {
            return CreateUnderlyingChannel<TInterface>(ref address);
        }


        private TInterface CreateUnderlyingChannel<TInterface>(ref string address, ITokenGeneratorClientSide tokenGen = null)
        {//this solution is problematic since pipe name may not contain "\" and a server control url may contain it 
            var domainReg = new Regex(@"(?<host>[^:]+):(?<port>[\d]+)\/(?<relPath>.*)");
            var m = domainReg.Match(address);
            if (m.Success)
            {
                address = m.Groups["host"].Value + '/' + m.Groups["port"].Value + '/' + m.Groups["relPath"].Value;
            }

            // GetBinding returns a new instance on every call, so naming it after this address
            // does not affect other channels.
            NetNamedPipeBinding binding = (NetNamedPipeBinding)GetBinding();
            binding.Name = address;
            
            var newAddress = binding.Scheme + "://localhost/" + address;
            ChannelFactory<TInterface> pipeFactory =
                new ChannelFactory<TInterface>(binding, new EndpointAddress(newAddress));

            // Clients get the authentication inspector only when tokens are enabled and a
            // generator was supplied. Otherwise calls go out without it.
            if (SupportTokens && tokenGen != null)
            {
                if (!TokensIgnoreAttribute.IsDefined(typeof (TInterface)))
                {
                    pipeFactory.Endpoint.EndpointBehaviors.Add(new MonitorAuthenticationBehavior(new MonitorAuthenticationMessageInspector() { TokenGeneratorClientSide = tokenGen }));
                }
            }
            // The channel is opened here, so an unreachable pipe raises an exception from this
            // call instead of from the first operation.
            TInterface pipeProxy = pipeFactory.CreateChannel();
            ((IClientChannel) pipeProxy).Open();
            return pipeProxy;
        }
        

        public IService CreateService<TInterface>(string address, TInterface instance, ITokenGeneratorServerSide tokenGeneratorServerSide = null)
        {
            try
            {
                // The host wraps this single object, and WCF requires that object's service type
                // to use InstanceContextMode.Single for this constructor.
                var serviceHost = new ServiceHost(instance);

                var binding = (NetNamedPipeBinding)GetBinding();

                var domainReg = new Regex(@"(?<host>[^:]+):(?<port>[\d]+)\/(?<relPath>.*)");
                var m = domainReg.Match(address);
                if (m.Success)
                {
                    address = m.Groups["host"].Value + '/' + m.Groups["port"].Value + '/' + m.Groups["relPath"].Value;
                }

                binding.Name = address;

                var newAddress = binding.Scheme + "://localhost/" + address;
                // The endpoint contract is the first implemented interface carrying
                // ServiceContractAttribute. If there is none, First throws and the catch below
                // rethrows the exception.
                var endPoint = serviceHost.AddServiceEndpoint(instance.GetType().GetInterfaces().First(c => Attribute.IsDefined(c, typeof(ServiceContractAttribute))), binding,
                    newAddress);
                
                serviceHost.Description.Behaviors.Add(new ErrorHandlingBehavior());

                // Unlike the client paths, tokenGeneratorServerSide is not checked for null before
                // the inspector is attached.
                if (SupportTokens)
				{
                    if (!TokensIgnoreAttribute.IsDefined(instance.GetType().
                                                    GetInterfaces().First(c => Attribute.IsDefined(c, 
                                                    typeof(ServiceContractAttribute)))))
					{
	                    serviceHost.Description.Behaviors.Add(new MonitorAuthenticationBehavior(new MonitorAuthenticationMessageInspector() { TokenGeneratorServerSide = tokenGeneratorServerSide}));
	                }
				}

                // After Open the pipe listens. The returned Service holds the rewritten address,
                // not the caller's original string.
                serviceHost.Open();

                return new Service(serviceHost, address);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public IClient<TInterface> CreateDuplexClient<TInterface>(string address, object callback, ITokenGeneratorClientSide tokenGen = null)
        {
            var domainReg = new Regex(@"(?<host>[^:]+):(?<port>[\d]+)\/(?<relPath>.*)");
            var m = domainReg.Match(address);
            if (m.Success)
            {
                address = m.Groups["host"].Value + '/' + m.Groups["port"].Value + '/' + m.Groups["relPath"].Value;
            }                        

            NetNamedPipeBinding binding = (NetNamedPipeBinding)GetBinding();
            binding.Name = address;

            var newAddress = binding.Scheme + "://localhost/" + address;
            // The InstanceContext wraps the callback object that receives calls the server sends
            // back over this channel.
            DuplexChannelFactory<TInterface> pipeFactory =
                new DuplexChannelFactory<TInterface>(
                    new InstanceContext(callback),
                    binding,
                    new EndpointAddress(newAddress));

            if (SupportTokens && tokenGen != null)
			{
                if (!TokensIgnoreAttribute.IsDefined(typeof(TInterface)))
				{
	                pipeFactory.Endpoint.EndpointBehaviors.Add(new MonitorAuthenticationBehavior(new MonitorAuthenticationMessageInspector() { TokenGeneratorClientSide = tokenGen }));
	            }
			}

            TInterface pipeProxy = pipeFactory.CreateChannel();
            ((IClientChannel)pipeProxy).Open();

            return new Client<TInterface>(pipeProxy, pipeProxy as ICommunicationObject, address, 
                                          new TraceMessageTimeInspector());
        }

        private Binding GetBinding()
        {
            var binding = new NetNamedPipeBinding();
            
            // Message size and reader-quota limits are raised to Int32.MaxValue so that large
            // payloads are not rejected by the default quotas.
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferSize = Int32.MaxValue;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
            binding.Security.Mode = NetNamedPipeSecurityMode.None;
            // Limits this binding to 150 concurrent pipe connections.
            binding.MaxConnections = 150;
            binding.ReaderQuotas.MaxDepth = Int32.MaxValue;

            return binding;
        }

        /// <summary>
        /// Registered as a service behavior so that, at dispatch time, it can install itself as an
        /// error handler.
        /// </summary>
        private class ErrorHandlingBehavior : IServiceBehavior, IErrorHandler
        {
            public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
                Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
                foreach (ChannelDispatcher element in serviceHostBase.ChannelDispatchers)
                {
                    foreach (var channelDispatcher in element.Endpoints)
                    {
                        // Inserting at index 0 runs this handler before any handlers already
                        // registered. It is inserted once for each endpoint of the dispatcher.
                        channelDispatcher.ChannelDispatcher.ErrorHandlers.Insert(0, this);
                    }
                }
            }

            public bool HandleError(Exception error)
            {
                System.Console.WriteLine(error.Message);
                // Returning false leaves the error unhandled as far as WCF is concerned, so WCF's
                // default handling of the session still applies after the message is logged.
                return false;
            }

            /// <summary>
            /// The fault is left as WCF built it, so clients receive the default fault.
            /// </summary>
            public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
            {
            }

            public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
            }
        }
    }
}
