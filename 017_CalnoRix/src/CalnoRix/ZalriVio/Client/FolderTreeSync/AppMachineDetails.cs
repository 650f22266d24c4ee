/*
 * Builds the folder paths under which external machines are placed, and converts Azure machine
 * records into the common MachineDetails shape. Both path builders share a base that stores the
 * organization name lowercased. The Azure builder groups machines by subscription, then either by
 * the desktop host pool or by resource group location and name. The Citrix builder rewrites the
 * broker root segment of the machine's existing folder path. The extension methods produce log
 * text for a machine and turn an Azure record plus computed paths into a MachineDetails with
 * lowercased path fields.
 */
using System.Collections.Generic;
using System.IO;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Configuration;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    internal class AzureMachineDetails: MachineDetailsBase<FolderTreeSync.Models.AzureMachineDetails>
    {
        public AzureMachineDetails(string orgName) : base(orgName) { }

        public override string GetFolderPath(Models.AzureMachineDetails machine)
        {
            return GetFolderPath(machine, machine.IsAvdMachine);
        }

        /// <summary>
        /// Example: org "Org1", subscription "Sub1", AVD with host pool "Pool1" gives
        /// "org1\&lt;Azure root&gt;\Sub1\&lt;AVD folder&gt;\Pool1". A non-AVD machine in location
        /// "west" and group "Rg1" gives "org1\&lt;Azure root&gt;\Sub1\west\Rg1". Only the org name
        /// is lowercased here. Path.Combine throws on a null segment.
        /// </summary>
        public string GetFolderPath(Models.AzureMachineDetails machine, bool isAvd)
        {
            string machineSubPath;

            if (isAvd)
            {
                machineSubPath = Path.Combine(machine.SubscriptionName, AzureFolders.AzureVirtualDesktop, machine.AvdHostPoolName);
            }
            else
            {
                machineSubPath = Path.Combine(machine.SubscriptionName, machine.ResourceGroupLocation, machine.ResourceGroupName);
            }

            // TrimEnd strips every trailing backslash, so the returned path never ends in a
            // separator.
            string machineFullPath = $@"{_orgNameLowerCase}\{RootFolder.Azure}\{machineSubPath}";
            return machineFullPath.TrimEnd('\\');
        }

        /// <summary>
        /// Uses the same segments as GetFolderPath but stays relative, with no org, root folder or
        /// subscription and no trailing-separator trim. For example, it returns "west\Rg1" or
        /// "&lt;AVD folder&gt;\Pool1".
        /// </summary>
        public string GetVolatileFolderPath(Models.AzureMachineDetails machine, bool isAvd)
        {
            string machineSubPath;

            if (isAvd)
            {
                machineSubPath = Path.Combine(AzureFolders.AzureVirtualDesktop, machine.AvdHostPoolName);
            }
            else
            {
                machineSubPath = Path.Combine(machine.ResourceGroupLocation, machine.ResourceGroupName);
            }

            return machineSubPath;
        }
    }

    internal abstract class MachineDetailsBase<T>
    {
        protected string _orgNameLowerCase { get; set; }

        public abstract string GetFolderPath(T machine);

        public MachineDetailsBase(string orgName)
        {
            // ToLower uses the current culture and throws if orgName is null.
            _orgNameLowerCase = orgName.ToLower();
        }
    }

    internal class CitrixMachineDetails : MachineDetailsBase<SyncInstanceRecord>
    {
        public CitrixMachineDetails(string orgName) : base(orgName) { }

        public override string GetFolderPath(SyncInstanceRecord machine)
        {
            // ParentFolderPath is used when set; otherwise the broker path is used. String.Replace
            // is case-sensitive, so only the lowercased form of the broker root is swapped for the
            // Citrix root, and every occurrence of it is replaced.
            string replacedPath = (machine.ParentFolderPath ?? machine.xdBrokerFolderPath).Replace(BrokerRootFolder.ToLowerInvariant(), RootFolder.Citrix);
            return replacedPath.TrimEnd('\\');
        }
    }

    internal static class MachineDetailsExtensions
    {
        public static string LogMessage(this MachineDetails machine)
        {
            string logMessage = $"Machine \"{machine.sName}\" with type {machine.ParentConnectionType}, original folder path \"{machine.FolderPathMapping.OriginalFolderPath}\" and projected folder path \"{machine.FolderPathMapping.ProjectedFolderPath}\"";
            return logMessage;
        }

        public static MachineDetails ConvertToSourceMachineDetails(this Models.AzureMachineDetails machine, string folderPath, string volatilePath)
        {
            // All three path fields are lowercased, while sName and ParentConnectionName keep the
            // source casing. GuestHostName is left empty for Azure machines.
            MachineDetails sourceMachineDetails = new MachineDetails
            {
                sName = machine.MachineName,
                GuestHostName = string.Empty,
                ParentConnectionType = ExtensionTypes.AzureConnection,
                ParentConnectionName = machine.SubscriptionName,
                FolderPathMapping = new FolderPathMapping
                {
                    OriginalFolderPath = machine.FolderPath.ToLower(),
                    ProjectedFolderPath = folderPath.ToLower(),
                    ParentVolatileFolderPath = volatilePath.ToLower()
                },
                Properties = new Dictionary<string, string>
                {
                    { "SessionHostFullId", machine.SessionHostFullId },
                    { "InternalDomainNameSuffix", machine.InternalDomainNameSuffix }
                }
            };

            return sourceMachineDetails;
        }
    }
}
