/*
 * Recognizes throttling responses by comparing status codes with 429 (Too Many Requests). It also
 * exposes the same number as a typed HttpStatusCode for callers that build or match responses.
 */
using System.Net;
using System.Net.Http;

namespace ObviNex.API.Extensions
{
    public static class ThrottlingUtils
    {
        private const int THROTTLING_STATUS_CODE = 429;
        /// <summary>
        /// Return true if the provided http response is related to throttling.
        /// </summary>
        public static bool IsThrottlingStatusCode(HttpResponseMessage response)
        {
            // A null response throws here when StatusCode is read.
            return IsThrottlingStatusCode(response.StatusCode);
        }

        public static bool IsThrottlingStatusCode(this HttpStatusCode statusCode)
        {
            // The raw integer is cast, so no named enum member is needed.
            return statusCode == (HttpStatusCode) THROTTLING_STATUS_CODE;
        }

        public static HttpStatusCode ThrottlingStatusCode => (HttpStatusCode) THROTTLING_STATUS_CODE;
    }
}
