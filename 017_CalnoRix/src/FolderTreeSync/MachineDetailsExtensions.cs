/*
 * Extensions on machine records: one builds a readable description for messages, the other turns
 * an Azure machine record into the common MachineDetails shape used by the sync.
 */
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace FolderTreeSync
{
    internal static class MachineDetailsExtensions
    {
        /// <summary>
        /// Reads FolderPathMapping, so that mapping must be set or this throws.
        /// </summary>
        public static string DescribeMachine(this MachineDetails machineDetails)
        {
            return $"Machine \"{machineDetails.sName}\" with type {machineDetails.ParentConnectionType}, original folder path \"{machineDetails.FolderPathMapping.OriginalFolderPath}\" and projected folder path \"{machineDetails.FolderPathMapping.ProjectedFolderPath}\"";
        }

        /// <summary>
        /// Lowercases all three folder paths, so a null FolderPath or argument throws.
        /// GuestHostName is left empty and the type is set to Azure. The session host id and the
        /// domain suffix are stored in Properties under their property names. That makes the key
        /// "SessionHostFullId", the same string Utils.GetMachineName looks up.
        /// </summary>
        public static MachineDetails ToMachineDetails(this AzureMachineDetails azureMachine, string projectedFolderPath, string parentVolatileFolderPath)
        {
            return new MachineDetails
            {
                sName = azureMachine.MachineName,
                GuestHostName = string.Empty,
                ParentConnectionType = global::ZalriVio.Common.Enums.ExtensionTypes.Azure,
                ParentConnectionName = azureMachine.SubscriptionName,
                FolderPathMapping = new FolderPathMapping
                {
                    OriginalFolderPath = azureMachine.FolderPath.ToLower(),
                    ProjectedFolderPath = projectedFolderPath.ToLower(),
                    ParentVolatileFolderPath = parentVolatileFolderPath.ToLower()
                },
                Properties = new Dictionary<string, string>
                {
                    { nameof(azureMachine.SessionHostFullId), azureMachine.SessionHostFullId },
                    { nameof(azureMachine.InternalDomainNameSuffix), azureMachine.InternalDomainNameSuffix}
                }
            };
        }
    }
}
