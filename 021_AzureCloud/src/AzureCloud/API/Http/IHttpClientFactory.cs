/*
 * Creates named HTTP clients; the second overload also sets an explicit timeout.
 */
namespace AzureCloud.API.Http
{
    public interface IHttpClientFactory
    {
        System.Net.Http.HttpClient Create(string clientName);

        System.Net.Http.HttpClient Create(
          string clientName,
          System.TimeSpan timeout);
    }
}
