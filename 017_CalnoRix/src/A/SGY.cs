/*
 * Builds a fully qualified DNS name from the machine name and the DNS mappings.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace A
{
    internal class SGY : EGY
    {
        public SGY(OFY logService, string dnsMappings) : base(logService, dnsMappings)
        {
        }

        public override string S(MachineDetails machineDetails)
        {
            string machineName = Utils.GetMachineName(machineDetails);
            string dnsSuffix = P(machineName, machineDetails.FolderPathMapping.OriginalFolderPath);

            if (!dnsSuffix.IsNullOrEmpty())
            {
                // Keeps only the first label of the name, so "host1.a.b" with suffix "x.y" gives
                // "host1.x.y". With no suffix, a dotted name is returned unchanged and any other
                // name gives an empty string.
                return $"{machineName.Split('.').First()}.{dnsSuffix}";
            }

            if (!machineName.IsNullOrEmpty() && machineName.Contains('.'))
            {
                return machineName;
            }

            return string.Empty;
        }
    }
}
