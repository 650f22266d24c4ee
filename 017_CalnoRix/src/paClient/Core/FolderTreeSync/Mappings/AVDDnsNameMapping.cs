using System;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace paClient.Core.FolderTreeSync.Mappings
{
    /// <summary>
    /// AVD variant: applies the mapping rules to the machine name as given, with no domain suffix
    /// added first.
    /// </summary>
    internal class AVDDnsNameMapping : DnsNameMapping
    {
        public AVDDnsNameMapping(IDnsNameMappingLogger logger, string mappingRecords) : base(logger, mappingRecords)
        {
        }

        public override string GetDnsNameForMachine(MachineDetails machine)
        {
            string machineName = Utils.GetMachineName(machine);

            string dnsFirstPart = GetDnsFirstPart(machineName, machine.FolderPathMapping.OriginalFolderPath);

            if (!dnsFirstPart.IsNullOrEmpty())
            {
                // Only the text before the first dot is kept, so "host.a.b" mapped to "c.d"
                // becomes "host.c.d".
                return $"{machineName.Split('.').First()}.{dnsFirstPart}";
            }

            // The machines might not return the domain part. If it wasn't in the mapping, return the default/FQDN name to maintain search function.
            //  Pass through FQDN or return empty so the machine won't be added to the folder
            return !machineName.IsNullOrEmpty() && machineName.Contains('.') ? machineName : string.Empty;
        }
    }
}
