/*
 * Treats HTTP 429 as the only throttling status, checking either a status code or a response's
 * status code against it.
 */
using System.Net;
using System.Net.Http;

namespace XenDesktopMonitor.Internal.RestApi
{
    internal class ThrottlingUtils
    {
        public static HttpStatusCode ThrottlingStatusCode => (HttpStatusCode)429;
        public static bool IsThrottlingStatusCode(HttpResponseMessage response) => IsThrottlingStatusCode(response.StatusCode);

        public static bool IsThrottlingStatusCode(HttpStatusCode statusCode) => statusCode == ThrottlingStatusCode;
    }
}
