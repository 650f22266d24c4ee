/*
 * Turns an Azure error response body into an exception that carries the HTTP status, the request
 * URL and the parsed error details. FromErrorJson parses the body first. It then picks a more
 * specific subclass for two known not-found codes and otherwise returns the base type. Parsing
 * never throws: on any failure, or an empty message, the raw body becomes the message.
 */
using System;
using System.Net;
using Newtonsoft.Json;

namespace AzureCloud.API.Exceptions
{
    public class AzureApiException : AzureException
    {
        private readonly HttpStatusCode _statusCode;
        private readonly AzureApiError _apiErrorInfo;
        private readonly string _url;

        public AzureApiException(
            string message, 
            HttpStatusCode statusCode, 
            string url, 
            AzureApiError apiErrorInfo = null,
            Exception innerException = null) 
            : base(message, innerException)
        {
            _statusCode = statusCode;
            _apiErrorInfo = apiErrorInfo;
            _url = url;
        }

        public HttpStatusCode StatusCode => _statusCode;

        public AzureApiError ApiErrorInfo => _apiErrorInfo;

        public string Url => _url;

        public static AzureApiException FromErrorJson(
            string azureResponseBody, 
            HttpStatusCode statusCode, 
            string url)
        {
            var apiErrorInfo = parseApiErrorFromJson(azureResponseBody);

            // The specific subclasses are chosen only for 404, so the same codes with any other
            // status yield the base type. A fallback error built from the raw body has no Code
            // set, so it matches no case here.
            if (statusCode == HttpStatusCode.NotFound)
            {
                switch (apiErrorInfo.Code)
                {
                    case "ParentResourceNotFound":
                        return new ParentResourceNotFoundException(
                            apiErrorInfo.Message, 
                            statusCode, 
                            url, 
                            apiErrorInfo);

                    case "ResourceGroupNotFound":
                        return new ResourceGroupNotFoundException(
                            apiErrorInfo.Message, 
                            statusCode, 
                            url, 
                            apiErrorInfo);
                }
            }

            return new AzureApiException(
                apiErrorInfo.Message, 
                statusCode, 
                url, 
                apiErrorInfo);
        }

        /// <summary>
        /// Falls back when the body isn't valid JSON, lacks an error object, or has a null or empty
        /// message. For example, a plain-text body becomes the message verbatim.
        /// </summary>
        private static AzureApiError parseApiErrorFromJson(string json)
        {
            try
            {
                var response = JsonConvert.DeserializeObject<AzureApiErrorResponse>(json);
                
                return (response?.Error != null && !string.IsNullOrEmpty(response.Error.Message))
                    ? response.Error
                    : new AzureApiError { Message = json };
            }
            catch
            {
                return new AzureApiError { Message = json };
            }
        }

        /// <summary>
        /// Mirrors the response envelope; Json.NET binds a top-level error property to Error,
        /// matching the name case-insensitively.
        /// </summary>
        private class AzureApiErrorResponse
        {
            public AzureApiError Error { get; set; }
        }
    }
}
