/*
 * An HTTP pipeline handler that forwards each request and, when the response is 401 Unauthorized,
 * awaits a simulated login on the current session before returning.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;


namespace CalnoRix.ZalriVio.Client
{
    public class CustomResponseHandler : DelegatingHandler
    {
        private readonly ILog log;

        public CustomResponseHandler()
        {
            log = LogManager.GetLogger("CustomResponseHandler");
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
        {
            HttpResponseMessage response = await base.SendAsync(request, cancellationToken);


            if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                log.Info("Failed on Unauthorized code. refreshing Token and retrying...");

                // The original 401 response is returned unchanged, and the request itself is not
                // resent here.
                await ZalriVioSession.Current.SimulateLoginAsync();
            }

            return response;
        }
    }
}
