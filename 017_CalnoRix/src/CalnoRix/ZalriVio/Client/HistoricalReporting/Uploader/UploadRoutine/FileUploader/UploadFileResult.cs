/*
 * Holds the outcome of one file upload: response text, elapsed milliseconds, and either an upload
 * status or an HTTP status code, plus optional diagnostics. Each constructor sets only its own
 * fields and leaves the rest at their defaults. HttpStatusCode is get-only, so only the second
 * constructor can set it.
 */
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System.Net;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine.FileUploader
{
    public class UploadFileResult
    {
        public UploadFileResult(string responseStr, long swElapsedMilliseconds, FileUploadStatusEnum fileUploadStatus)
        {
            ResponseStr = responseStr;
            SwElapsedMilliseconds = swElapsedMilliseconds;
            FileUploadStatus = fileUploadStatus;
        }
        public UploadFileResult(string responseStr, long swElapsedMilliseconds, HttpStatusCode httpStatusCode)
        {
            ResponseStr = responseStr;
            SwElapsedMilliseconds = swElapsedMilliseconds;
            this.HttpStatusCode = httpStatusCode;
        }

        /// <summary>
        /// Only the status is set, so ResponseStr stays null and SwElapsedMilliseconds stays 0.
        /// </summary>
        public UploadFileResult(FileUploadStatusEnum fileUploadStatus)
        {
            FileUploadStatus = fileUploadStatus;
        }

        public string ResponseStr { get; set; }
        public long SwElapsedMilliseconds { get; set; }
        /// <summary>
        /// When built by the first or third constructor, this keeps the enum default of 0.
        /// </summary>
        public HttpStatusCode HttpStatusCode { get; }
        public FileUploadStatusEnum FileUploadStatus { get; set; }

        /// <summary>
        /// These timing arrays are left out of Newtonsoft.Json serialization.
        /// </summary>
        [JsonIgnore]
        public long[] TryUploadFileElapsedMilliseconds { get; set; }
        [JsonIgnore]
        public long[] ReadAndUploadFileElapsedMilliseconds { get; set; }
        /// <summary>
        /// When these properties are null they are omitted from the serialized JSON rather than
        /// written out as null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string[] RetryAttemptExceptions { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string RequestId { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ExceptionMessage { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public FileUploadLatency Latency { get; set; }
    }
}
