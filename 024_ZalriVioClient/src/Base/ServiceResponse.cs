using System.Net;
using System.Net.Http;
using ZalriVio.Client.Internals;

namespace ZalriVio.Client.Base
{
    /// <summary>
    /// What a service call answered: its status and the correlation id the server gave it.
    /// </summary>
    public class ServiceResponse
    {
        public ServiceResponse(HttpResponseMessage response)
        {
            StatusCode = response.StatusCode;
            CorrelationId = response.Headers.GetCorrelationId();
        }

        public HttpStatusCode StatusCode { get; private set; }

        public string CorrelationId { get; private set; }
    }

    /// <summary>
    /// A service call's answer with its body; Data is null when the status had none.
    /// </summary>
    public class ServiceResponse<T> : ServiceResponse
    {
        public ServiceResponse(HttpResponseMessage response, T data)
            : base(response)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}
