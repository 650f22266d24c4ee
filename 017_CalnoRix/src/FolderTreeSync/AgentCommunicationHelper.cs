/*
 * Attaches shared message inspectors to WCF runtimes. ServiceMonitorBehavior, applied to a service
 * host, hooks one WcfStatsInspector into each endpoint's dispatch and callback client runtimes and
 * puts a WCFErrorHandler first in each channel dispatcher's handler list. Applied to a client
 * endpoint, it hooks the same inspector into the client runtime. TraceInspectorEndpointBehavior
 * does only the client-side hook, for a TraceMessageTimeInspector. The empty members satisfy the
 * interfaces without touching bindings or validation.
 */
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using ZalriVio.ClusterMonitor;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;

namespace FolderTreeSync
{
	internal class ServiceMonitorBehavior : IServiceBehavior, IEndpointBehavior
	{
		public ServiceMonitorBehavior(WcfStatsInspector inspector)
		{
			this.inspector = inspector;
		}

		void IEndpointBehavior.AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{
		}

		void IEndpointBehavior.ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
			// On the client side the inspector sees outgoing requests and their replies; the
			// endpoint-level dispatch hook is left empty.
			clientRuntime.ClientMessageInspectors.Add(this.inspector);
		}

		void IEndpointBehavior.ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{
		}

		void IEndpointBehavior.Validate(ServiceEndpoint endpoint)
		{
		}

		void IServiceBehavior.ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
		{
			foreach (ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
			{
				foreach (EndpointDispatcher endpointDispatcher in ((ChannelDispatcher)channelDispatcherBase).Endpoints)
				{
					// One inspector instance serves every endpoint and both directions, so all of
					// them feed the same per-method counters.
					endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this.inspector);
					endpointDispatcher.DispatchRuntime.CallbackClientRuntime.MessageInspectors.Add(this.inspector);
					// Inserting at index 0 makes this handler run ahead of any handlers already
					// registered on the dispatcher.
					endpointDispatcher.ChannelDispatcher.ErrorHandlers.Insert(0, new WCFErrorHandler());
				}
			}
		}

		void IServiceBehavior.AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
		{
		}

		void IServiceBehavior.Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
		{
		}

		private WcfStatsInspector inspector;
	}

	internal class TraceInspectorEndpointBehavior : IEndpointBehavior
	{
		public TraceInspectorEndpointBehavior(TraceMessageTimeInspector inspector)
		{
			this.inspector = inspector;
		}

		public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{
		}

		public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
			// Only client calls are traced; with no dispatch hook, incoming requests never reach
			// this inspector through this behavior.
			clientRuntime.ClientMessageInspectors.Add(this.inspector);
		}

		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{
		}

		public void Validate(ServiceEndpoint endpoint)
		{
		}

		private TraceMessageTimeInspector inspector;
	}
}
