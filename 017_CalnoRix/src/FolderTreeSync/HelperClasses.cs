/*
 * Small helpers for the sync. One passes results straight through from a result source. The path
 * providers turn Azure machine records and sync instance records into folder paths under the
 * organization and its synced top-level folders. Each provider lowercases the org name once at
 * construction, and only that segment is lowercased.
 */
using log4net;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using AzureMachineDetails = CalnoRix.ZalriVio.Client.FolderTreeSync.Models.AzureMachineDetails;
using System;
using System.IO;

namespace FolderTreeSync
{
    /// <summary>
    /// Returns whatever source.GetResult yields, with no extra handling around it.
    /// </summary>
    internal class TaskResultWaiter : IResultResolver
    {
        public TResult ResolveResult<TResult>(IResultSource<TResult> source)
        {
            return source.GetResult();
        }
    }

    internal abstract class PathProviderBase<TRecord>
    {
        protected string _orgNameLowerCase { get; set; }

        public abstract string BuildPath(TRecord record);

        public PathProviderBase(string orgName)
        {
            _orgNameLowerCase = orgName.ToLower();
        }
    }

    internal class AzureMachinePathProvider : PathProviderBase<AzureMachineDetails>
    {
        public AzureMachinePathProvider(string orgName) : base(orgName)
        {
        }

        /// <summary>
        /// Picks the AVD or resource-group layout from the record's own IsAvdMachine flag.
        /// </summary>
        public override string BuildPath(AzureMachineDetails record)
        {
            return BuildPath(record, record.IsAvdMachine);
        }

        /// <summary>
        /// Example: org "Acme", an AVD machine, subscription "Sub1" and host pool "Pool1" give
        /// "acme\Cloud Connections Sync\Sub1\Azure Virtual Desktop\Pool1". Path.Combine skips empty
        /// parts. The final TrimEnd removes the trailing backslash left when the combined part is
        /// empty.
        /// </summary>
        public string BuildPath(AzureMachineDetails record, bool isAvdMachine)
        {
            var path = string.Empty;

            if (isAvdMachine)
            {
                path = Path.Combine(
                    record.SubscriptionName,
                    CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.AzureFolders.AzureVirtualDesktop,
                    record.AvdHostPoolName);
            }
            else
            {
                path = Path.Combine(
                            record.SubscriptionName,
                            record.ResourceGroupLocation,
                            record.ResourceGroupName);
            }

            return $@"{_orgNameLowerCase}\{Constants.SyncNames.CloudConnectionsSyncName}\{path}"
                    .TrimEnd('\\');
        }

        /// <summary>
        /// Gives the same segments as BuildPath but leaves out the org, the Cloud Connections Sync
        /// folder and the subscription. For example "westus\rg1" for a non-AVD machine.
        /// </summary>
        public string BuildRelativePath(AzureMachineDetails record, bool isAvdMachine)
        {
            var path = string.Empty;

            if (isAvdMachine)
            {
                path = Path.Combine(
                    CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.AzureFolders.AzureVirtualDesktop,
                    record.AvdHostPoolName);
            }
            else
            {
                path = Path.Combine(
                            record.ResourceGroupLocation,
                            record.ResourceGroupName);
            }

            return path;
        }
    }

    internal class SyncInstancePathProvider : PathProviderBase<SyncInstanceRecord>
    {
        public SyncInstancePathProvider(string orgName) : base(orgName)
        {
        }

        /// <summary>
        /// Prefers ParentFolderPath and falls back to xdBrokerFolderPath. Replace is
        /// case-sensitive, so only the lowercase "euc environments" is swapped: "acme\euc
        /// environments\site1\" becomes "acme\EUC Environments Sync\site1". When both paths are
        /// null, this throws.
        /// </summary>
        public override string BuildPath(SyncInstanceRecord record)
        {
            var path = record.ParentFolderPath ?? record.xdBrokerFolderPath;

            return path.Replace(
                    CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.EucEnvironmentsFolder.ToLowerInvariant(),
                    CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.SyncNames.EucEnvironmentsSyncName)
                .TrimEnd('\\');
        }
    }
}
