using ZalriVio.PowerShell.Common.Interfaces;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// WCF client for a hosted PowerShell service.
    /// </summary>
    /// <typeparam name="T">Service interface type.</typeparam>
    internal class PowerShellServiceClient<T> : ClientBase<T> where T : class, IPowershellService
    {
        /// <summary>
        /// The endpoint supplies both the address and the binding, so the same class reaches any
        /// hosted service interface.
        /// </summary>
        public PowerShellServiceClient(ServiceEndpoint endpoint) : base(endpoint)
        {
        }

        /// <summary>Checks whether the remote service responds.</summary>
        /// <returns>The aliveness state reported by the service.</returns>
        public bool IsAlive()
        {
            // Any communication failure surfaces as an exception from the channel rather than a
            // false result.
            return Channel.IsAlive();
        }
    }
}
