using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
    /// <summary>
    /// Base of the API wrappers: holds the client, the session cookie that the login returned and
    /// the reference of the service that every call is made on.
    /// </summary>
    public class ViewBase
    {
        public ViewBase(viewApiPortTypeClient client, string cookie)
        {
            Client = client;
            Cookie = cookie;
            This = new ManagedObjectReference { type = "ViewAPIService", Value = "ViewAPIService" };
        }

        protected viewApiPortTypeClient Client { get; }

        protected string Cookie { get; }

        protected ManagedObjectReference This { get; }

        /// <summary>
        /// Runs the calls of the action with the session cookie on their requests, so the server
        /// serves them in the session of the login.
        /// </summary>
        protected void RunInSession(Action action)
        {
            using (new OperationContextScope(Client.InnerChannel))
            {
                var request = new HttpRequestMessageProperty();
                if (!string.IsNullOrEmpty(Cookie))
                {
                    request.Headers[HttpRequestHeader.Cookie] = Cookie;
                }
                OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = request;
                action();
            }
        }
    }
}
