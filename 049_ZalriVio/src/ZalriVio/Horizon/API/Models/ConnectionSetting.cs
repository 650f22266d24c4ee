/*
 * Groups the connection settings: the connection servers to use and to exclude, the credentials,
 * and the UAG settings.
 */
using System.Collections.ObjectModel;

namespace ZalriVio.Horizon.API.Models
{
    public class ConnectionSetting
    {
        public Collection<string> ConnectionServers { get; set; }

        public Collection<string> ExcludedConnectionServers { get; set; }

        public ConnectionCredentials Credentials { get; set; }

        public UagSettings UagSettings { get; set; }
    }
}
