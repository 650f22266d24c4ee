/*
 * Posts a remediation upload as multipart form data to data.UploadUrl and hands back the HTTP
 * response. The request and multipart content are created here, filled by
 * SetQueryStringHttpRequest and sent with the caller's cancellation token. Both objects are
 * disposed in the finally block after the response has been obtained.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Net;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using System.Net.Http.Headers;
using System.Net.Http;
using CalnoRix.ZalriVio.Logging;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
    public partial class RemediationUploaderClient : WebClientBase, IDisposable
    {
        /// <summary>
        /// Uploads the zip file to the remediation uploader
        /// </summary>
        public async System.Threading.Tasks.Task<HttpResponseMessage> InvokeUploadService(RemediationUploaderData data)
        {
            MultipartFormDataContent multiPartContent = null;
            HttpRequestMessage request = null;

            try
            {
                multiPartContent = new MultipartFormDataContent();
                request = new HttpRequestMessage(HttpMethod.Post, data.UploadUrl);
                // Any failure while filling or sending the request, cancellation included, becomes
                // a logged 500 response; an exception from creating the content or request object
                // is not caught here and reaches the caller.
                try
                {
                    // Passed by ref, so the helper may replace the request; the finally block
                    // disposes whichever object the variable holds at that point.
                    SetQueryStringHttpRequest(ref request, multiPartContent, data);
                    var response = await SendHttpRequest(request, data.CancellationToken);
                    return response;
                }
                catch (Exception ex)
                {
                    _log?.Error($"RequestId={data.RequestId} function=InvokeUploadService ERROR message=\"Failed to upload file '{data.FilePath}' to '{data.UploadUrl}'\" exception=\"{ex.Message}\"");
                    return new HttpResponseMessage(HttpStatusCode.InternalServerError);
                }
            }
            finally
            {
                if (request != null) { request.Dispose(); }
                if (multiPartContent != null) { multiPartContent.Dispose(); }
            }
        }
    }
}
