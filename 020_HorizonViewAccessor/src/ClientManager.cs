using System;
using System.Net;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
    /// <summary>
    /// Signs in to the View API of a connection server. The server is a host name, reached at
    /// https://{server}/view-vlsi/sdk, or the full address of the API.
    /// </summary>
    public static class ClientManager
    {
        /// <summary>
        /// Logs in and returns the session's API wrappers, which send the session cookie of the
        /// login with each call; a refused login comes back as the server's fault.
        /// </summary>
        public static Services ConnectViewServer(string server, string username, string domain, System.Security.SecureString password)
        {
            var address = server.Contains("://") ? server : $"https://{server}/view-vlsi/sdk";
            var binding = new BasicHttpBinding(address.StartsWith("https", StringComparison.OrdinalIgnoreCase) ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue
            };
            var client = new viewApiPortTypeClient(binding, new EndpointAddress(address));
            var cookieReader = new SessionCookieReader();
            client.Endpoint.EndpointBehaviors.Add(cookieReader);
            var authenticationManager = new ManagedObjectReference { type = "AuthenticationManager", Value = "AuthenticationManager" };
            client.AuthenticationManager_Login(authenticationManager, username, new ViewApiService.SecureString { utf8String = ToPlainText(password) }, domain);
            var cookie = cookieReader.Cookie?.Split(';')[0];
            return new Services(client, cookie);
        }

        /// <summary>
        /// Keeps the session cookie that an answer sets, so the calls after the login can send it.
        /// </summary>
        private class SessionCookieReader : IClientMessageInspector, IEndpointBehavior
        {
            public string Cookie { get; private set; }

            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
                if (reply.Properties.TryGetValue(HttpResponseMessageProperty.Name, out var property))
                {
                    var setCookie = ((HttpResponseMessageProperty)property).Headers[HttpResponseHeader.SetCookie];
                    if (!string.IsNullOrEmpty(setCookie))
                    {
                        Cookie = setCookie;
                    }
                }
            }

            public object BeforeSendRequest(ref Message request, IClientChannel channel) => null;

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) => clientRuntime.MessageInspectors.Add(this);

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }

            public void Validate(ServiceEndpoint endpoint) { }
        }

        private static string ToPlainText(System.Security.SecureString password)
        {
            if (password == null)
            {
                return null;
            }
            var pointer = Marshal.SecureStringToGlobalAllocUnicode(password);
            try
            {
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }
}
