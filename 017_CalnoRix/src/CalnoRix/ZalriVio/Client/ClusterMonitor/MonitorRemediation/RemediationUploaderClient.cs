/*
 * Uploads a file to a given URL as a multipart form POST. The request carries organization and
 * request-id headers and a bearer token. InvokeUploadService has PrepareRequest validate the zip
 * and fill in the multipart body and headers, then sends it. A send exception is logged and turned
 * into a 500 response, so a failed send still hands the caller a response object.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.Core.Services;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
  public partial class RemediationUploaderClient : WebClientBase, IRemediationUploaderClient, IDisposable
  {
    private readonly ILog _validationLog;

    public RemediationUploaderClient(string urlKey, IWebServicesController controller, ILog log) :
        base(urlKey, controller)
    {
      _validationLog = log;
    }

    public async Task<HttpResponseMessage> InvokeUploadService(IInvokeUploadServiceParameters parameters)
    {
      using (var _fileContent = new MultipartFormDataContent())
      using (var requestMessage = new HttpRequestMessage(HttpMethod.Post, parameters.UploadUrl))
      {
       HttpResponseMessage res;
       var request = requestMessage;

       PrepareRequest(ref request, _fileContent, parameters);

        // Only the send is guarded. Anything PrepareRequest throws, including from zip validation,
        // leaves this method uncaught.
        try
        {
          res = await SendHttpRequest(request, parameters.CancellationToken);
        }
        catch (Exception ex)
        {
          _validationLog?.Error($"RequestId={parameters.RequestId} function=InvokeUploadService ERROR message=\"Failed to upload file '{parameters.FilePath}' to '{parameters.UploadUrl}'\" exception=\"{ex.Message}\"");
          // This synthetic 500 has no content, so callers cannot tell it apart from a real server
          // 500 by status alone.
          res = new HttpResponseMessage(HttpStatusCode.InternalServerError);
        }

        return res;
      }
    }

    private void PrepareRequest(ref HttpRequestMessage request, MultipartFormDataContent fileContent, IInvokeUploadServiceParameters parameters)
    {
      // Disposing the multipart content at the end of InvokeUploadService also disposes this
      // StreamContent and the caller's stream it wraps.
      var streamContent = new StreamContent(parameters.FileStream);
      RemediationZipFileValidator.ValidateZipFile(parameters.FileStream,
        streamContent.Headers.ContentLength, parameters.FilePath, _validationLog, parameters.MonitorRequestType);
      // The file name is sent twice: as the file part's name and as a separate "fileName" form
      // field.
      fileContent.Add(streamContent, "file", Path.GetFileName(parameters.FilePath));
      fileContent.Add(new StringContent(Path.GetFileName(parameters.FilePath)), "fileName");
      // These identifiers go on the multipart content headers, not the request headers. The JWT,
      // by contrast, is set on the request itself.
      fileContent.Headers.Add("X-Organization-Id", parameters.OrganizationId);
      fileContent.Headers.Add("X-Request-id", parameters.RequestId);
      fileContent.Headers.Add("X-EncryptedRequest-id", parameters.EncryptedRequestId);
      _validationLog?.Error($"RequestId={parameters.RequestId} function=InvokeUploadService START message=\"Uploading file '{parameters.FilePath}' to '{parameters.UploadUrl}'\"");
      
      request.Content = fileContent;
      request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", parameters.JwtToken);
    }

  }
}
