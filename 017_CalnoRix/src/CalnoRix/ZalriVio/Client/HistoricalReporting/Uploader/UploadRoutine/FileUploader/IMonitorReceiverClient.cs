/*
 * Contract for a disposable HTTP client that uploads content tagged with a request id and can
 * report its target URL.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine.FileUploader
{
    public interface IMonitorReceiverClient : System.IDisposable
    {
        Task<HttpResponseMessage> UploadFileAsync(HttpContent message, string requestId, CancellationToken cancellationToken);

        string GetUrl();
    }
}
