/*
 * Creates an HttpClient for one server, optionally ignoring SSL certificate errors.
 */
using System.Net.Http;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IHttpClientFactory
    {
        HttpClient CreateHttpClient(bool ignoreSslError, string server);
    }
}
