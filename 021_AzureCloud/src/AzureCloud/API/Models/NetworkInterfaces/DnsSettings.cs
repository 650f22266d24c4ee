/*
 * Holds one DNS setting for a network interface, an internal domain name suffix string that is
 * stored and returned unchanged and is null until set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AzureCloud.API;
using AzureCloud.API.Utils;
using AzureCloud.API.Extensions;
using AzureCloud.API.Models.AppServices;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.SqlServers;

namespace AzureCloud.API.Models.NetworkInterfaces
{
    public class DnsSettings
    {
        string _internalDomainNameSuffix;
        public DnsSettings() {  }

        public string InternalDomainNameSuffix
        {
            get { return _internalDomainNameSuffix; }
            set { _internalDomainNameSuffix = value; }
        }
    }
}
