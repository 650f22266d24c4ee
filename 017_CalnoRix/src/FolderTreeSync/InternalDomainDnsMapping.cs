/*
 * Builds a DNS name for a machine. A dotless name first gets the machine's
 * InternalDomainNameSuffix property appended. The domain part is then replaced by the first
 * matching mapping rule's suffix.
 */
using System;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace FolderTreeSync
{

    class InternalDomainDnsMapping : DnsMappingBase
    {

        public InternalDomainDnsMapping(IComponentLogger logger, string mappingText)
            : base(logger, mappingText)
        {
        }


        public override string GetDnsName(MachineDetails machine)
        {
            var machineName = Utils.GetMachineName(machine);

            if (!machineName.Contains('.'))
            {
                if (machine.Properties.TryGetValue("InternalDomainNameSuffix", out var domainSuffix) && !string.IsNullOrEmpty(domainSuffix))
                {
                    // Example: sName "srv01" with suffix "corp.local" gives "srv01.corp.local".
                    machineName = $"{machine.sName}.{domainSuffix}";
                }
            }

            var mappedDomain = FindMappedDomain(machineName, machine.FolderPathMapping.OriginalFolderPath);

            if (!string.IsNullOrEmpty(mappedDomain))
                return $"{machineName.Split('.').First()}.{mappedDomain}";

            // Without a mapped domain, a name that still has no dot yields an empty string.
            return machineName.Contains('.') ? machineName : string.Empty;

        }
    }
}
