/*
 * Holds one WinRM listener's protocol and certificate URL as strings.
 */
namespace AzureCloud.API.Models.VirtualMachines
{
    public class WinRMListener
    {
        public string CertificateUrl { get; set; }
        public string Protocol { get; set; }
    }
}
