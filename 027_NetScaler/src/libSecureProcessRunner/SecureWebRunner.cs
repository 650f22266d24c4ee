using System.Net;

namespace libSecureProcessRunner
{
    /// <summary>
    /// The one way the program sends a plain web request outside a service client.
    /// </summary>
    public static class SecureWebRunner
    {
        /// <summary>
        /// Creates the request to the URL with the credentials, content type and method given,
        /// sends it and hands back the response; a status that is not a success throws WebException.
        /// </summary>
        public static WebResponse WebReqCreateAndGetRes(string url, ICredentials credentials, string contentType, string method)
        {
            WebRequest request = WebRequest.Create(url);
            request.Credentials = credentials;
            request.ContentType = contentType;
            request.Method = method;
            return request.GetResponse();
        }
    }
}
