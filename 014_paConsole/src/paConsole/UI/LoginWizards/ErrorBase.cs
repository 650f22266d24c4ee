/*
 * Failure fields shared by requests and responses, plus the detail object they carry.
 */
using System;
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public class ErrorBase
    {
        /// <summary>
        /// Nullable; the callers in this code read null as not failed.
        /// </summary>
        [JsonProperty("failed")]
        public bool? Failed { get; set; }
        [JsonProperty("error_data")]
        public ErrorData ErrorData { get; set; }
    }

    public class ErrorData
    {
        public ErrorData(string message, int? errorCode = null, string innerException = null)
        {
            Message = message;
            ErrorCode = errorCode;
            InnerException = innerException;
        }

        /// <summary>
        /// Sets Message to an empty string rather than null when no message is given.
        /// </summary>
        public ErrorData(int? errorCode = null, string innerException = null)
        {
            Message = string.Empty;
            ErrorCode = errorCode;
            InnerException = innerException;
        }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("error_code")]
        public int? ErrorCode { get; set; }
        [JsonProperty("inner_exception")]
        public string InnerException { get; set; }
        /// <summary>
        /// Port and ExceptionData are marked JsonIgnore, so they stay in memory only and are not
        /// written to or read from JSON.
        /// </summary>
        [JsonIgnore]
        public int Port { get; set; }

        [JsonIgnore]
        public Exception ExceptionData { get; set; }
    }
}
