/*
 * Pairs a source vault reference with its certificate list; the list stays null until assigned, so
 * callers that iterate it must check first.
 */
using static AzureCloud.API.Models.AzureDataStructures;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class VaultSecretGroup
    {
        public VaultSecretGroup()
        {

        }

        public StringSubResource SourceVault { get; set; }
        public List<VaultCertificate> VaultCertificates { get; set; }
    }
}
