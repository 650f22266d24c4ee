/*
 * Disposable uploader that sends HTTP content to a relative path asynchronously and returns an
 * upload result; it also exposes its URL.
 */
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine.FileUploader;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Streaming.Interfaces
{
    /// <summary>
    /// File maintenance
    /// </summary>
    public interface IFileDataUploader : IDisposable
    {
        /// <summary>
        /// cancellationToken defaults to CancellationToken.None, so an upload started without one
        /// cannot be cancelled through this parameter.
        /// </summary>
        Task<UploadFileResult> TryUploadFileAsync(string relative, HttpContent message, CancellationToken cancellationToken = default);
        string GetUrl();
    }
}
