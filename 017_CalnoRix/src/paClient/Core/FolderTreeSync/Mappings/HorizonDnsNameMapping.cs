using System;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace paClient.Core.FolderTreeSync.Mappings
{
    /// <summary>
    /// Horizon variant: builds an FQDN from the InternalDomainNameSuffix property when the machine
    /// name has no dot, before applying the mapping rules.
    /// </summary>
    internal class HorizonDnsNameMapping : DnsNameMapping
    {
        public HorizonDnsNameMapping(IDnsNameMappingLogger logger, string mappingRecords) : base(logger, mappingRecords)
        {
        }

        public override string GetDnsNameForMachine(MachineDetails machine)
        {
            string machineName = Utils.GetMachineName(machine);

            // Ensure we have a FQDN format for lookup
            if (!machineName.Contains('.') && machine.Properties.TryGetValue("InternalDomainNameSuffix", out string domainSuffix) && !domainSuffix.IsNullOrEmpty())
            {
                // Uses sName rather than the name from GetMachineName, so the suffix is appended
                // to the short machine name, e.g. "vm01" plus "corp.local" gives
                // "vm01.corp.local".
                machineName = $"{machine.sName}.{domainSuffix}";
            }

            string dnsFirstPart = GetDnsFirstPart(machineName, machine.FolderPathMapping.OriginalFolderPath);

            if (!dnsFirstPart.IsNullOrEmpty())
            {
                // Keeps only the host label and appends the mapped part, e.g. "vm01.old.local"
                // with "new.local" gives "vm01.new.local".
                return $"{machineName.Split('.').First()}.{dnsFirstPart}";
            }

            // Horizon machines may not return the domain part. If it wasn't in the mapping, return the default/FQDN name to maintain search function.
            //  Pass through FQDN or return empty so the machine won't be added to the folder
            return machineName.Contains('.') ? machineName : string.Empty;
        }
    }
}
