/*
 * Holds a certificate's store name and URL as plain strings, with no validation or defaults.
 */
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class VaultCertificate
    {
        public VaultCertificate()
        {

        }

        public string CertificateStore { get; set; }
        public string CertificateUrl { get; set; }
    }
}
