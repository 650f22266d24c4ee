/*
 * Client-side WCF inspector that adds a header carrying the current API token to each outgoing
 * request when a provider is set; the service-side and reply hooks do nothing.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace ZalriVio.PowerShell.Common.ApiToken
{
    public class TokenAuthenticationMessageInspector : IClientMessageInspector, IDispatchMessageInspector
    {
        private readonly IApiTokenProvider _apiTokenProvider;

        public TokenAuthenticationMessageInspector(IApiTokenProvider apiTokenProvider)
        {
            _apiTokenProvider = apiTokenProvider;
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            if (_apiTokenProvider == null)
            {
                return null;
            }

            // The token is read on each send, so a profile switch takes effect on the next
            // request. With no current profile, the header carries an empty string.
            var token = _apiTokenProvider.GetCurrentToken();

            request.Headers.Add(MessageHeader.CreateHeader(
                ApiTokenHeaderNames.ApiTokenHeaderName,
                ApiTokenHeaderNames.MonitorTokenHeaderNamespace,
                token));

            // The token becomes the correlation state handed to AfterReceiveReply, which ignores
            // it.
            return token;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }
    }
}
