/*
 * Uploads HTTP content through an injected monitor receiver client under a two-minute overall
 * limit, returning the response body, elapsed milliseconds and status code. TryUploadFileAsync
 * links the caller's token with a timeout token and passes it to UploadFileInternalAsync, racing
 * that call against a longer delay. The internal method posts, logs, then buffers the response
 * body via ReadResponseContent. Disposing the uploader also disposes the client it was given.
 */
namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine.FileUploader;

using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using log4net;

public class RESTFileUploader : IFileDataUploader, IDisposable
{
    private readonly IMonitorReceiverClient _client;
    /// <summary>
    /// Caps one upload attempt; the timeout token created from it cancels the linked token once
    /// this span passes.
    /// </summary>
    private readonly TimeSpan totalTimeout = TimeSpan.FromMinutes(2);
    public RESTFileUploader(IMonitorReceiverClient client)
    {
        _client = client;
    }

    private static readonly ILog _logger = LogManager.GetLogger("RESTFileUploader");

    public async Task<UploadFileResult> TryUploadFileAsync(string requestId, HttpContent message, CancellationToken cancellationToken = default)
    {
        using var timeoutCts = new CancellationTokenSource(totalTimeout);
        // Cancels when either the caller cancels or two minutes pass, whichever comes first.
        using var combinedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token);

        Task<UploadFileResult> task = null;

        // Run upload operation with timeout monitoring
        task = UploadFileInternalAsync(requestId, message, combinedCts.Token);
        // The delay runs 3 minutes (2 + 1) but shares the linked token, so it can also end early
        // by cancellation; any task finishing before the upload leads to the timeout exception
        // below.
        var completedTask = await Task.WhenAny(task, Task.Delay(totalTimeout + TimeSpan.FromMinutes(1), combinedCts.Token));

        if (completedTask == task)
        {
            // Awaiting the finished task rethrows its exception, including cancellation.
            return await task;
        }

        _logger.Error("UploadFile - Stopped due to timeout");
        throw new InvalidOperationException("UploadFile was stopped due to timeout");
    }

    private async Task<UploadFileResult> UploadFileInternalAsync(string requestId, HttpContent message, CancellationToken combinedToken)
    {
        try
        {
            var sw = Stopwatch.StartNew();

            _logger.Debug("UploadFile - Started. requestId=" + requestId);

            using var response = await _client.UploadFileAsync(message, requestId, combinedToken);
            _logger.Debug($"UploadFile - Posted. code:{response.StatusCode} status:{response.IsSuccessStatusCode} elapsedMs:{sw.ElapsedMilliseconds}");
            var content = await ReadResponseContent(response.Content, combinedToken);

            _logger.Debug($"UploadFile - Finished. status:{response.IsSuccessStatusCode} elapsedMs:{sw.ElapsedMilliseconds} response:{content}");
            return new UploadFileResult(content, sw.ElapsedMilliseconds, response.StatusCode);
        }
        catch (OperationCanceledException ex)
        {
            _logger.Warn("UploadFile operation has been canceled", ex);
            // Caught before the general handler because it also derives from Exception; rethrown
            // so the caller still sees the cancellation.
            throw;
        }
        catch (Exception ex)
        {
            _logger.Error("UploadFile failed", ex);
            throw;
        }
    }

    /// <summary>
    /// Read response content efficiently (HttpContent only once)
    /// </summary>
    private static async Task<string> ReadResponseContent(HttpContent httpContent, CancellationToken cancellationToken)
    {
        using var memoryStream = new MemoryStream();

        // The whole body is copied into memory before decoding, so the response stream is read
        // once and closed before the text is built.
        using (var stream = await httpContent.ReadAsStreamAsync())
        {
            _logger.Debug("UploadFile - start to read response stream");

            await stream.CopyToAsync(memoryStream, bufferSize: 4096, cancellationToken: cancellationToken);

            _logger.Debug("UploadFile - finish to read response stream");
        }

        // After the copy the position sits at the end, so without rewinding the reader would
        // return an empty string.
        memoryStream.Seek(0, SeekOrigin.Begin);
        
        using var reader = new StreamReader(memoryStream);
        return await reader.ReadToEndAsync();
    }

    public void Dispose()
    {
        // The injected client is disposed here, so other holders of it cannot use it after this
        // call.
        _client?.Dispose();
    }

    public string GetUrl()
    {
        return _client.GetUrl();
    }
}
