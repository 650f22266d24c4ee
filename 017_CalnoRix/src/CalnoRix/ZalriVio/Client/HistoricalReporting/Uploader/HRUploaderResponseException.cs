using System;
using System.Linq;

using System.Xml.Serialization;

using Google.Protobuf;
using System.Runtime.Caching;
using System.Timers;

using CalnoRix.ZalriVio.Uploader;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    /// <summary>
    /// The wrapper exception thrown when the Uploader service decides there was
    /// an unexpected issue during operation.
    /// </summary>
    /// <remarks>
    /// Create when the Uploader service response
    /// IsSuccess==False
    /// </remarks>
    public class HRUploaderResponseException : Exception
    {
        /// <summary>
        /// Keeps the service's description as the exception message and also exposes it with the
        /// error code for callers that branch on the code.
        /// </summary>
        public HRUploaderResponseException(string errorDescription, int errorCode) :
            base(errorDescription)
        {
            ErrorDescription = errorDescription;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Text returned from the service explaining the error
        /// </summary>
        public string ErrorDescription { get; set; }

        /// <summary>
        /// ERROR_CODE value returned from the service explaining cause of error.
        /// </summary>
        public int ErrorCode { get; set; }

    }
}
