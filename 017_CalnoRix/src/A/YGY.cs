/*
 * Builds a DNS name for a machine. A name without a dot is first completed with the
 * InternalDomainNameSuffix from its properties, and then the DNS mappings are applied as in the
 * base class.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace A
{
    internal class YGY : EGY
    {
        public YGY(OFY logService, string dnsMappings) : base(logService, dnsMappings)
        {
        }

        public override string S(MachineDetails machineDetails)
        {
            string machineName = Utils.GetMachineName(machineDetails);

            if (!machineName.Contains('.'))
            {
                if (machineDetails.Properties.TryGetValue("InternalDomainNameSuffix", out var value))
                {
                    if (!value.IsNullOrEmpty())
                    {
                        // The suffix is appended to sName, not to the name from
                        // Utils.GetMachineName. For example, sName "vm1" with suffix "int.local"
                        // gives "vm1.int.local", which now has a dot and can be tested against the
                        // patterns. Properties must be non-null.
                        machineName = $"{machineDetails.sName}.{value}";
                    }
                }
            }

            string text = P(machineName, machineDetails.FolderPathMapping.OriginalFolderPath);

            if (!text.IsNullOrEmpty())
            {
                return $"{machineName.Split('.').First()}.{text}";
            }

            if (machineName.Contains('.'))
            {
                return machineName;
            }

            return string.Empty;
        }
    }
}
