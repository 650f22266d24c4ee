/*
 * Keeps a partition manager in step with the public configuration's folder tree while this cluster
 * component holds the coordinator state. Entering that state subscribes to configuration-loaded
 * and folder-tree-update events and registers an exit callback that unsubscribes both. A
 * configuration load reloads the whole repository from the folder tree, while tree updates are
 * applied item by item.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using global::ZalriVio.ClusterMonitor;
    using log4net;
    using CalnoRix.Configuration;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
    using CalnoRix.ZalriVio.Client.Interfaces;
    using CalnoRix.ZalriVio.CoreComponents;

    /// <summary>
    /// Adapter class that handles PartitionConfiguration and ensures all the data is in sync
    /// </summary>
    public class PartitionConfigurationAdapter: ClusterComponent
    {
        private readonly IPartitionManager _partitionManager;
        private readonly IPublicConfiguration _publicConfiguration;

        public PartitionConfigurationAdapter(IPartitionManager partitionManager, IPublicConfiguration publicConfiguration)
        {
            _partitionManager = partitionManager;
            _publicConfiguration = publicConfiguration ?? throw new ArgumentNullException("publicConfiguration");
        }

        private PublicConfiguration PublicConfig
        {
            get { return _publicConfiguration.PublicConfig; }
        }

        #region Event handlers

        private void PublicConfigPublicConfigurationLoaded(object sender, ConfigurationEventArgs<PublicConfiguration> e)
        {
            UpdateRootOfPartitionsManager();
        }

        #endregion

        /// <summary>
        /// Updates the root of partitions manager
        /// </summary>
        private void UpdateRootOfPartitionsManager()
        {
            // Hands the manager the full current folder tree, both on every configuration load and
            // on coordinator entry.
            _partitionManager.LoadRepository(PublicConfig.FolderTree);
        }

        public override void EnterCoordinatorState(MembershipState state)
        {
            SetupPartitionConfigurationTree();

            // Unsubscribing on exit stops the handlers from acting outside the coordinator state
            // and avoids duplicate handlers on a later entry.
            state.OnExit(CleanupPartitionConfigurationTree);
        }

        private void SetupPartitionConfigurationTree()
        {
            _publicConfiguration.PublicConfigurationLoaded += PublicConfigPublicConfigurationLoaded;
            TreeItemUpdateDispatcher.Instance.FolderTreeUpdated += TreeItemUpdateDispatcherOnFolderTreeUpdated;
            // A load that finished before subscribing raised its event too early to be seen, so it
            // is replayed here; subscribing first means a later load is still caught.
            if (_publicConfiguration.IsPublicConfigurationLoaded)
            {
                // Config loaded earlier, we force the UpdateRootOfPartitionsManager after subscription
                UpdateRootOfPartitionsManager();
            }
        }

        private void CleanupPartitionConfigurationTree()
        {
            _publicConfiguration.PublicConfigurationLoaded -= PublicConfigPublicConfigurationLoaded;
            TreeItemUpdateDispatcher.Instance.FolderTreeUpdated -= TreeItemUpdateDispatcherOnFolderTreeUpdated;
        }

        private void TreeItemUpdateDispatcherOnFolderTreeUpdated(object sender, FolderTreeUpdatedEventArgs e)
        {
            // Changes are applied in a fixed order: additions, removals, site changes, weight
            // changes, then outbound-ready changes.
            foreach (var addedItem in e.AddedItems)
            {
                _partitionManager.AddItem(addedItem);
            }

            foreach (var removedItem in e.RemovedItems)
            {
                _partitionManager.RemoveItem(removedItem);
            }

            foreach (var itemWithSiteProbblableChange in e.MonitorClusterSiteChanged)
            {
                _partitionManager.UpdateItem(itemWithSiteProbblableChange);
            }

            // Items already updated for a site change are skipped by case-insensitive key; for
            // weight keys "A" and "b" with site key "B", only "A" gets UpdateItem with false.
            foreach (var itemWithMonitorSiteChange in e.ItemWeightChanged.Where(c => e.MonitorClusterSiteChanged.All(x => !String.Equals(x.GetKey(), c.GetKey(), StringComparison.OrdinalIgnoreCase))))
            {
                _partitionManager.UpdateItem(itemWithMonitorSiteChange, false);
            }

            foreach (var computer in e.ComputersWithOutboundReadyChanges)
            {
                _partitionManager.HandleUpdateOfOutboundReady(computer);
            }
        }

        /// <summary>
        /// Start and Stop do nothing; all work follows coordinator state entry and exit.
        /// </summary>
        public override void Start()
        {
        }

        public override void Stop()
        {
        }
    }
}
