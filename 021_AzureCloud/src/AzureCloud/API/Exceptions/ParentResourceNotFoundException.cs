/*
 * An AzureApiException for a missing parent resource; it passes the message, HTTP status, URL and
 * optional error details and inner exception straight to the base.
 */
using System.Net;

namespace AzureCloud.API.Exceptions
{
    public class ParentResourceNotFoundException : AzureApiException
    {
        public ParentResourceNotFoundException(string message, HttpStatusCode statusCode, string url, AzureApiError apiErrorInfo = null, System.Exception innerException = null) : base(message, statusCode, url, apiErrorInfo, innerException)
        {
        }
    }
}
