/*
 * Forwards message, status code, URL and optional error details to AzureApiException; the distinct
 * type lets a catch block single out a missing resource group.
 */
using System.Net;

namespace AzureCloud.API.Exceptions
{
    public class ResourceGroupNotFoundException : AzureApiException
    {
        public ResourceGroupNotFoundException(string message, HttpStatusCode statusCode, string url, AzureApiError apiErrorInfo = null, System.Exception innerException = null) : base(message, statusCode, url, apiErrorInfo, innerException)
        {
        }
    }
}
