using System.ServiceModel;
using System.ServiceModel.Description;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// A plain client of a PowerShell service on the endpoint it is given, as the service's health
    /// check uses it to reach its own host.
    /// </summary>
    public class UnsecuredServiceProxy<T> : ClientBase<T> where T : class
    {
        public UnsecuredServiceProxy(ServiceEndpoint endpoint) : base(endpoint)
        {
        }
    }
}
