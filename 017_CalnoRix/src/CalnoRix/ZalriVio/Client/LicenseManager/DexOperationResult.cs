/*
 * Carries either a result or an error message, with the HTTP status and request id of one license
 * call.
 */
using System.Net;

namespace CalnoRix.ZalriVio.Client.LicenseManager
{
    public class DexOperationResult<T>
    {
        public T Result { get; set; }

        public bool IsSuccess { get; set; }

        public string ErrorMessage { get; set; }

        public HttpStatusCode StatusCode { get; set; }

        public string RequestId { get; set; }
    }
}
