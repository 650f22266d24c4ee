/*
 * Immutable record of one failed data-collection call: when it happened, the URL requested, the
 * numeric error code and the message, all set once by the constructor.
 */
using System;

namespace CommonLibrary.RestApi
{
    public class DataCollectionError
    {
        public DataCollectionError(
            DateTimeOffset timestamp,
            string url,
            int errorCode,
            string errorMessage)
        {
            Timestamp = timestamp;
            Url = url;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public DateTimeOffset Timestamp { get; }

        public string Url { get; }

        public int ErrorCode { get; }

        public string ErrorMessage { get; }
    }
}
