/*
 * Extension methods for machine records. G formats a one-line description that the sync cycle
 * writes to its debug log. N turns an Azure machine into the generic MachineDetails record used by
 * the sync.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace A
{
    internal static class VFY
    {
        public static string G(this MachineDetails details)
        {
            return
                $"Machine \"{details.sName}\" with type {details.ParentConnectionType}, original folder path \"{details.FolderPathMapping.OriginalFolderPath}\" and projected folder path \"{details.FolderPathMapping.ProjectedFolderPath}\"";
        }

        public static MachineDetails N(this AzureMachineDetails details, string projectedFolderPath, string volatileFolderPath)
        {
            // All three folder paths are lowercased with ToLower, so none of them may be null.
            // ParentConnectionName holds the subscription name. The Azure-only values travel in
            // Properties, where YGY reads InternalDomainNameSuffix to complete machine names that
            // have no dot.
            return new MachineDetails
            {
                sName = details.MachineName,
                GuestHostName = string.Empty,
                ParentConnectionType = ExtensionTypes.Azure,
                ParentConnectionName = details.SubscriptionName,
                FolderPathMapping = new FolderPathMapping
                {
                    OriginalFolderPath = details.FolderPath.ToLower(),
                    ProjectedFolderPath = projectedFolderPath.ToLower(),
                    ParentVolatileFolderPath = volatileFolderPath.ToLower(),
                },
                Properties = new Dictionary<string, string>
                {
                    { "SessionHostFullId", details.SessionHostFullId },
                    { "InternalDomainNameSuffix", details.InternalDomainNameSuffix },
                }
            };
        }
    }
}
