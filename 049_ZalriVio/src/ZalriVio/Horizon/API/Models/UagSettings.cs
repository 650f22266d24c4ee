/*
 * Groups the credentials with the read-only collection of gateway settings they apply to.
 */
using System.Collections.Generic;

namespace ZalriVio.Horizon.API.Models
{
    public class UagSettings
    {
        public UagSettings()
        {
        }

        public ConnectionCredentials Credentials { get; set; }
        public IReadOnlyCollection<GatewaySettings> Gateways { get; set; }
    }
}
