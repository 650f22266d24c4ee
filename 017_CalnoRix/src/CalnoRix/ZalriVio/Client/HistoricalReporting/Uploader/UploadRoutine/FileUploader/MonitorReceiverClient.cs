/*
 * Posts upload content to a MonitorReceiver endpoint through the shared web client base and picks
 * the target URL on every call. GetUrl prefers a non-empty string from the optional address
 * provider and otherwise falls back to the base class's stored _url. UploadFileAsync builds a POST
 * to that URL with a requestId query parameter, attaches the content and sends it with the
 * caller's cancellation token.
 */
using Common.Logging;
using CalnoRix.Core.Services;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine.FileUploader
{
    public class MonitorReceiverClient : WebClientBase, IMonitorReceiverClient, IDisposable
    {
        private readonly Func<string> addressProvider;

        public MonitorReceiverClient(IWebServicesController controller, Func<string> addressProvider) : base("MonitorReceiver", controller)
        {
            this.addressProvider = addressProvider;
        }

        /// <summary>
        /// The provider is invoked on each call, so a new value it returns applies to the next
        /// upload, while a null provider or an empty result uses the default.
        /// </summary>
        public string GetUrl()
        {
            if (addressProvider != null)
            {
                var url = addressProvider();
                if (!string.IsNullOrEmpty(url))
                {
                    log.Warn("Using address provider to get url MonitorReceiver=" + url);
                    return url;
                }
            }
            log.Debug("Using default url MonitorReceiver=" + _url);
            return _url;
        }

        static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine.FileUploader.MonitorReceiverClient");
        public async Task<HttpResponseMessage> UploadFileAsync(HttpContent message, string requestId, CancellationToken cancellationToken)
        {
            // A null requestId is replaced with a fresh GUID, so every request carries an id in
            // its query string.
            var request = CreateRequest(HttpMethod.Post, $"{GetUrl()}?requestId={requestId ?? Guid.NewGuid().ToString()}", true);
            request.Content = message;
            return await SendHttpRequest(request, cancellationToken);
        }
    }
}
