/*
 * Builds a DNS name from the machine name alone. The domain is swapped for the first matching
 * rule's suffix; otherwise the name is kept only if it already contains a dot.
 */
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace FolderTreeSync
{

    class PlainDnsMapping : DnsMappingBase
    {

        public PlainDnsMapping(IComponentLogger logger, string mappingText)
            : base(logger, mappingText)
        {
        }


        public override string GetDnsName(MachineDetails machine)
        {
            var machineName = Utils.GetMachineName(machine);

            var mappedDomain = FindMappedDomain(machineName, machine.FolderPathMapping.OriginalFolderPath);

            if (!string.IsNullOrEmpty(mappedDomain))
                return $"{machineName.Split('.').First()}.{mappedDomain}";

            // An empty or null name skips the Contains call and falls through to an empty result.
            if (!string.IsNullOrEmpty(machineName))
                return machineName.Contains('.') ? machineName : string.Empty;

            return string.Empty;

        }
    }
}
