using System.Collections.Concurrent;
using App;
using AzureCloud.API.Models.NetworkInterfaces;
using AzureCloud.API.Utils;

namespace AzureCloud.API.Services
{
    /// <summary>
    /// Keeps the internal domain name suffix of each network interface read, by the interface's
    /// normalized id, so that a machine takes the suffix of its first interface.
    /// </summary>
    internal sealed class OfferTypeChecker : INetworkInterfaceHandler
    {
        private readonly ConcurrentDictionary<string, string> _domainNameSuffixes = new ConcurrentDictionary<string, string>();

        /// <summary>The suffix of the interface of this id, or null when none was read.</summary>
        public string NormalizeName(string name)
        {
            var id = name.NormalizeAzureString();
            return id != null && _domainNameSuffixes.TryGetValue(id, out var suffix) ? suffix : null;
        }

        public void ProcessNetworkInterface(NetworkInterface networkInterface)
        {
            if (networkInterface?.Id == null)
            {
                return;
            }

            _domainNameSuffixes[networkInterface.Id.NormalizeAzureString()] = networkInterface.Properties?.DnsSettings?.InternalDomainNameSuffix;
        }
    }
}
