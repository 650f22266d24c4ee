/*
 * Keeps in-memory groups of computer tree items keyed by Hyper-V cluster name and by Hyper-V
 * connection ID. The groups are rebuilt from computer-attribute change events. The adapter
 * subscribes in its constructor, and each event is processed on a thread-pool task. Added
 * attributes are indexed. Updated attributes whose cluster name or connection ID changed are
 * removed from their old groups and indexed again. Removed attributes are dropped from both
 * groups. Each computer is found by matching its name to the CompuersFK value in the public
 * configuration's folder tree. Each group raises its own events as computers join or leave.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Threading.Tasks;

    using CalnoRix.Collections;
    using CalnoRix.ZalriVio.Client.Interfaces;
    using CalnoRix.ZalriVio.CoreComponents;
    using CalnoRix.ZalriVio.GUI;

    /// <summary>
    /// A named set of computer tree items keyed by sName. It raises an event on each add or remove
    /// call so subscribers can follow membership.
    /// </summary>
    public class HyperVClusterIndex
    {
        public EventHandler<cuComputerTreeItem> ComputerAddedToCluster;
        public EventHandler<cuComputerTreeItem> ComputerRemovedFromCluster;

        /// <summary>
        /// Uses the default, case-sensitive key comparison, unlike the adapter's case-insensitive
        /// dictionary of groups.
        /// </summary>
        public ConcurrentDictionary<string, cuComputerTreeItem> Computers = new ConcurrentDictionary<string, cuComputerTreeItem>();

        #region Properties

        public string ClusterName { get; set; }

        #endregion Properties

        #region Constructors

        public HyperVClusterIndex(string clusterName)
        {
            this.ClusterName = clusterName;
        }

        #endregion Constructors

        #region Methods

        internal void AddComputer(cuComputerTreeItem computer)
        {
            // GetOrAdd keeps any item already stored under that name. The added event still fires
            // on every call, passing the argument rather than the stored item.
            var result = this.Computers.GetOrAdd(computer.sName, computer);

            this.ComputerAddedToCluster?.Invoke(this, computer);
        }

        internal void RemoveComputer(string computerName)
        {
            var removed = this.Computers.TryRemove(computerName, out var computer);

            // Fires even when nothing was removed, and in that case the computer argument is null.
            this.ComputerRemovedFromCluster?.Invoke(this, computer);
        }
        #endregion Methods
    }

    public class HypervClusterConfigurationAdapter : IHyperVClusterConfigurationAdapter
    {
        /// <summary>
        /// One dictionary holds both cluster names and connection IDs. Because keys ignore case,
        /// "ClusterA" and "clustera" share one group.
        /// </summary>
        private readonly ConcurrentDictionary<string, HyperVClusterIndex> hyperVClusterIndexes
            = new ConcurrentDictionary<string, HyperVClusterIndex>(StringComparer.OrdinalIgnoreCase);

        private readonly IPublicConfiguration publicConfiguration;

        public HypervClusterConfigurationAdapter(paConsoleEngine consoleEngine)
        {
            this.publicConfiguration = consoleEngine.GetProvider<IPublicConfiguration>();
            consoleEngine.ComputerAttributesComponent.ComputerAttributesUpdated += this.OnComputerAttributesUpdated;
        }


        #region Methods

        private HyperVClusterIndex TryGetHyperVClusterIndex(string entityName)
        {
            // Null or empty keys yield null, and callers use ?. so computers without a cluster or
            // connection ID are skipped.
            if (string.IsNullOrEmpty(entityName))
                return null;

            this.hyperVClusterIndexes.TryGetValue(entityName, out var clusterIndex);

            return clusterIndex;
        }

        private void OnComputerAttributesUpdated(object sender,
            ComputerAttributesUpdatedEventArgs eventArgs)
        {
            // The handler returns at once. An exception thrown inside the task stops the rest of
            // that event's entries and does not reach the code that raised the event. Separate
            // events may run concurrently.
            Task.Run(() =>
            {
                foreach (var computerAttributes in eventArgs.AddedComputerAttributes)
                {
                    this.UpdateClusterIndex(computerAttributes);
                }

                foreach (var computerUpdate in eventArgs.UpdatedComputerAttributes)
                {
                    var oldComputerAttributes = computerUpdate.OldComputerAttributes;
                    var newComputerAttributes = computerUpdate.NewComputerAttributes;

                    // Example: if the cluster name changes from "C1" to "C2", the computer leaves
                    // C1 and its old connection-ID group, then joins C2 and the group for its new
                    // connection ID. If neither key changed, nothing happens.
                    if (!string.Equals(oldComputerAttributes.HyperVClusterName,
                            newComputerAttributes.HyperVClusterName, StringComparison.OrdinalIgnoreCase)
                        || !string.Equals(oldComputerAttributes.HyperVConnectionID,
                            newComputerAttributes.HyperVConnectionID, StringComparison.OrdinalIgnoreCase))
                    {
                        TryGetHyperVClusterIndex(oldComputerAttributes.HyperVClusterName)
                            ?.RemoveComputer(oldComputerAttributes.CompuersFK);

                        TryGetHyperVClusterIndex(oldComputerAttributes.HyperVConnectionID)
                            ?.RemoveComputer(oldComputerAttributes.CompuersFK);

                        this.UpdateClusterIndex(newComputerAttributes);
                    }
                }

                foreach (var removedAttributeComputer in eventArgs.RemovedAttributeComputers)
                {
                    TryGetHyperVClusterIndex(removedAttributeComputer.HyperVClusterName)
                        ?.RemoveComputer(removedAttributeComputer.CompuersFK);

                    TryGetHyperVClusterIndex(removedAttributeComputer.HyperVConnectionID)
                        ?.RemoveComputer(removedAttributeComputer.CompuersFK);
                }
            });
        }

        private void UpdateClusterIndex(cuComputerAttributes computerAttributes)
        {
            if (computerAttributes == null)
                return;

            // A computer can belong to two groups at once, one for its cluster name and one for
            // its connection ID.
            UpdateClusterIndex(computerAttributes.HyperVClusterName, computerAttributes.CompuersFK);
            UpdateClusterIndex(computerAttributes.HyperVConnectionID, computerAttributes.CompuersFK);
        }

        private void UpdateClusterIndex(string clusterName, string fk)
        {
            if (string.IsNullOrEmpty(clusterName))
                return;

            var publicConfig = this.publicConfiguration.PublicConfig;
            // The cast throws if the folder tree's Computers collection is another type. The
            // lookup is a linear scan matching sName to fk, ignoring case.
            var computer = ((SynchronizedDictionary<string, cuComputerTreeItem>)publicConfig.FolderTree.Computers).Values.FirstOrDefault(i =>
                string.Equals(i.sName, fk, StringComparison.OrdinalIgnoreCase));

            if (computer == null)
                throw new InvalidOperationException($"Computer with name '{fk}' is missing ");

            // This overload builds a new index on every call even when one already exists. The
            // existing one is kept, so handlers attached to it stay attached.
            var clusterIndex = this.hyperVClusterIndexes.GetOrAdd(clusterName, new HyperVClusterIndex(clusterName));
            clusterIndex.AddComputer(computer);
        }

        public HyperVClusterIndex GetClusterIndex(string clusterName)
        {
            // Returns the same instance that attribute events fill, so callers can subscribe to
            // its events before any computer arrives. A null name throws from the dictionary.
            return this.hyperVClusterIndexes.GetOrAdd(clusterName, new HyperVClusterIndex(clusterName));
        }

        #endregion Methods
    }
}
