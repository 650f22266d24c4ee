/*
 * Plugs the monitor authentication message inspector and the authentication fault contract into
 * WCF: on the service side through IServiceBehavior and on the client side through
 * IEndpointBehavior. On a host it attaches the inspector to every endpoint dispatcher and its
 * callback client runtime, and puts a WCFErrorHandler in front of the existing error handlers. In
 * both roles, Validate declares MonitorAuthenticationFault on every operation, so a
 * FaultException<MonitorAuthenticationFault> thrown by the inspector carries a typed detail.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using ZalriVio.ClusterMonitor;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    public class MonitorAuthenticationBehavior : IServiceBehavior, IEndpointBehavior
    {
        /// <summary>
        /// The same inspector instance is added to every runtime this behavior touches, so one
        /// object sees both server and client traffic.
        /// </summary>
        private readonly IMonitorAuthenticationMessageInspector _messageInspector;

        public MonitorAuthenticationBehavior(IMonitorAuthenticationMessageInspector messageInspector)
        {
            _messageInspector = messageInspector;
        }

        void IEndpointBehavior.AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        void IEndpointBehavior.ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.ClientMessageInspectors.Add(_messageInspector);
        }

        void IEndpointBehavior.ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        void IEndpointBehavior.Validate(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operationDescription in endpoint.Contract.Operations)
            {
                AddFaultDescription(operationDescription);
            }
        }

        void IServiceBehavior.ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (var channelDispatcher in serviceHostBase.ChannelDispatchers)
            {
                if (channelDispatcher is ChannelDispatcher chDispatcher)
                {
                    foreach (EndpointDispatcher endpointDispatcher in chDispatcher.Endpoints)
                    {
                        // Both the request dispatch runtime and the duplex callback client runtime
                        // get the inspector, so callbacks sent from the service also pass through
                        // it.
                        endpointDispatcher.DispatchRuntime.MessageInspectors.Add(_messageInspector);
                        endpointDispatcher.DispatchRuntime.CallbackClientRuntime.MessageInspectors.Add(_messageInspector);
                        // Inserting at index 0 places this handler before any handlers added
                        // earlier.
                        endpointDispatcher.ChannelDispatcher.ErrorHandlers.Insert(0, new WCFErrorHandler());
                    }
                }
            }
        }

        void IServiceBehavior.AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        void IServiceBehavior.Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ServiceEndpoint endpoint in serviceDescription.Endpoints)
            {
                foreach (OperationDescription operationDescription in endpoint.Contract.Operations)
                {
                    AddFaultDescription(operationDescription);
                }
            }
        }

        private static void AddFaultDescription(OperationDescription operationDescription)
        {
            // Skips operations that already declare the fault, so running Validate from both
            // behaviors, or more than once, adds it only once.
            if (operationDescription.Faults.Find("MonitorAuthenticationFault") != null)
            {
                return;
            }

            Type type = typeof(MonitorAuthenticationFault);

            // The namespace follows the default data contract namespace built from the fault
            // type's CLR namespace, which is what DataContractSerializer uses for a type with no
            // explicit namespace, so the declared fault matches the serialized detail.
            operationDescription.Faults.Add(new FaultDescription("MonitorAuthenticationFault")
            {
                DetailType = type,
                Name = "MonitorAuthenticationFault",
                Namespace = string.Format("http://schemas.datacontract.org/2004/07/{0}", type.Namespace)
            });
        }
    }
}
