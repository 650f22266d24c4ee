/*
 * Builds an in-memory folder tree for one subscription: a root subscription folder, an Azure
 * Virtual Desktop folder under it when AVD is enabled, and under that one folder per distinct name
 * returned by the host pool query executor. Each folder's path is its parent's path joined with
 * the folder name and then lowercased. Root must be called before the private builders, because it
 * creates the lazy lookup that they read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using static paConsole.UI.Services.FolderTree.SyncFolderDetails;

namespace paConsole.UI.Services.FolderTree
{
    class AzureResourceGroupTreeDataProvider : IFolderTree
    {
        private readonly SubscriptionConfig _config;
        private readonly IHostPoolQueryExecutor _executor;
        private Lazy<IReadOnlyCollection<AzureRegion>> _regions;

        public AzureResourceGroupTreeDataProvider(IHostPoolQueryExecutor executor, SubscriptionConfig config)
        {
            _executor = executor ?? throw new ArgumentNullException(nameof(executor));
            _config = config ?? throw new ArgumentNullException(nameof(config));
        }

        public ISyncFolder Root()
        {
            // Each call to Root replaces the lazy value, so every tree build queries the executor
            // again. The query only runs when AVD is enabled and region folders are created.
            _regions = new Lazy<IReadOnlyCollection<AzureRegion>>(GetRegions);

            return Create();
        }

        private ISyncFolder Create()
        {
            // The subscription name is both the folder name and the root path, and it becomes the
            // parent path for the AVD folder.
            SyncFolder root = new SyncFolder(new SyncFolderDetails(_config.SubscriptionName, _config.SubscriptionName.ToLowerInvariant(), SyncFolderType.Subscription));

            if (_config.IsAvdEnabled)
            {
                root.Add(CreateAzureVirtualDesktopFolderTree(root.Data.Path));
            }

            return root;
        }

        private ISyncFolder CreateAzureVirtualDesktopFolderTree(string subscriptionId)
        {
            SyncFolderDetails data = new SyncFolderDetails(AzureFolders.AzureVirtualDesktop, Path.Combine(subscriptionId, AzureFolders.AzureVirtualDesktop).ToLowerInvariant(), SyncFolderType.AzureVirtualDesktop);

            SyncFolder avd = new SyncFolder(data);

            avd.AddRange(CreateRegionFolders(data.Path));

            return avd;
        }

        private IReadOnlyCollection<ISyncFolder> CreateRegionFolders(string avdSubscriptionId)
        {
            // Distinct compares names case-sensitively before the path is lowercased. For example,
            // the name "Pool1" under parent path "a" gives the path "a\pool1".
            return _regions.Value.Select(x => x.Name).Distinct().ToList().Select(name => new SyncFolderDetails(name, Path.Combine(avdSubscriptionId, name).ToLowerInvariant(), SyncFolderType.HostPool)).Select(hostPoolData => new SyncFolder(hostPoolData)).ToList();
        }

        private IReadOnlyCollection<AzureRegion> GetRegions()
        {
            return _executor.GetHostPools(_config.SubscriptionName).ToList().AsReadOnly();
        }
    }
}
