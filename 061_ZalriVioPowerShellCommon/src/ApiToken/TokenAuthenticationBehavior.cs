using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ZalriVio.PowerShell.Common.ApiToken
{
    /// <summary>
    /// Client-only behavior: only ApplyClientBehavior does anything, and the other members are
    /// deliberately empty.
    /// </summary>
    public class TokenAuthenticationBehavior : IEndpointBehavior
    {
        private readonly TokenAuthenticationMessageInspector _tokenAuthenticationMessageInspector;

        public TokenAuthenticationBehavior(TokenAuthenticationMessageInspector tokenAuthenticationMessageInspector)
        {
            _tokenAuthenticationMessageInspector = tokenAuthenticationMessageInspector;
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // The same inspector instance is shared by every client runtime this behavior is
            // applied to. MessageInspectors is the collection that ClientMessageInspectors wraps;
            // Mono's WCF has only the former.
            clientRuntime.MessageInspectors.Add(_tokenAuthenticationMessageInspector);
        }
    }
}
