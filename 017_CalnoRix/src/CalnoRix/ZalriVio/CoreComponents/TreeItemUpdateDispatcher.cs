/*
 * Coordinates changes to a folder tree and its computers. Callers either build a BatchFolderUpdate
 * and submit it directly, or queue per-item actions that a one-shot timer gathers into one
 * background batch every five seconds once activated. Submission sends the same batch to the
 * folder-tree and computers components at once and waits for both. Events from those components
 * are re-raised through this object's own events, and computer changes surface as folder-tree
 * updates. Only one instance may be constructed, and it is exposed through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FolderTreeSync;
using log4net;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class TreeItemUpdateDispatcher : ITreeItemUpdateDispatcher
    {
        private readonly Client.Interfaces.IPublicConfiguration _publicConfiguration;
        private readonly IComputersComponent _computersComponent;
        private readonly IFolderTreeComponent _folderTreeComponent;
        private EventHandler<PresetsUpdatedEventArgs> _presetsUpdated;
        private EventHandler<FolderTreeUpdatedEventArgs> _folderTreeUpdated;

        private readonly Timer _updateTimer;
        private readonly List<TreeItemUpdater> _updateQueue = new List<TreeItemUpdater>();
        private readonly TimeSpan _updateInterval = TimeSpan.FromSeconds(5);
        private static readonly ILog _logger = LogManager.GetLogger("CalnoRix.ZalriVio.CoreComponents.TreeItemUpdateDispatcher");

        public static ITreeItemUpdateDispatcher Instance { get; private set; }

        public event EventHandler<PresetsUpdatedEventArgs> PresetsUpdated
        {
            add { _presetsUpdated += value; }
            remove { _presetsUpdated -= value; }
        }

        public event EventHandler<FolderTreeUpdatedEventArgs> FolderTreeUpdated
        {
            add { _folderTreeUpdated += value; }
            remove { _folderTreeUpdated -= value; }
        }


        public TreeItemUpdateDispatcher(Client.Interfaces.IPublicConfiguration publicConfiguration, IComputersComponent computersComponent, IFolderTreeComponent folderTreeComponent)
        {
            _publicConfiguration = publicConfiguration ?? throw new ArgumentNullException(nameof(publicConfiguration));
            _computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));
            _folderTreeComponent = folderTreeComponent ?? throw new ArgumentNullException(nameof(folderTreeComponent));
            // This check runs after the argument checks, so a null argument throws
            // ArgumentNullException even when an instance exists. Instance is never reset here, so
            // any second construction fails.
            if (Instance != null)
            {
                throw new InvalidOperationException("Cannot create second instance of TreeItemUpdateDispatcher");
            }

            Instance = this;

            // The timer is created disarmed with an infinite due time, so nothing fires until
            // Activate arms it.
            _updateTimer = new Timer(UpdateTimerCallback, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

            folderTreeComponent.PresetsUpdated += (sender, args) => _presetsUpdated?.Invoke(sender, args);
            folderTreeComponent.FolderTreeUpdated += (sender, args) => _folderTreeUpdated?.Invoke(sender, args);
            // Computer changes reach FolderTreeUpdated subscribers with the computers component's
            // own sender and args.
            computersComponent.ComputersUpdated += (sender, args) => _folderTreeUpdated?.Invoke(sender, args);
        }

        public void Activate()
        {
            // Pending actions are dropped, then a single tick is armed five seconds out. The
            // callback re-arms itself after each run, which makes the ticks repeat.
            _updateQueue.Clear();
            _updateTimer.Change(_updateInterval, Timeout.InfiniteTimeSpan);
        }

        public void Deactivate()
        {
            _updateQueue.Clear();
            var stopResult = _updateTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        }

        public BatchFolderUpdate InitializeUpdate()
        {
            return new BatchFolderUpdate(_publicConfiguration.PublicConfig.FolderTree);
        }
        public BatchFolderUpdate InitializeUpdate<TTreeItem>(TTreeItem item)
        {
            return new BatchFolderUpdate(_publicConfiguration.PublicConfig.FolderTree, item);
        }

        public async Task SubmitChanges(BatchFolderUpdate update, bool backgroundOperation = false, AsyncCallback callback = null, bool syncMode = false)
        {
            // Both components get the same batch, but the computers component only receives the
            // added, updated and removed lists from ComputersUpdate. If either task faults,
            // awaiting WhenAll throws once both have finished.
            await Task.WhenAll(_folderTreeComponent.SubmitChanges(update, backgroundOperation, callback, syncMode),
                    _computersComponent.SubmitChanges(update.ComputersUpdate.AddedItems, update.ComputersUpdate.UpdatedItems, update.ComputersUpdate.RemovedItems,
                        backgroundOperation, syncMode))
                .ConfigureAwait(false);
        }

        public void QueueUpdate<TTreeItem>(TTreeItem item, Action<TTreeItem> updateAction) where TTreeItem : cuTreeItem
        {
            lock (_updateQueue)
            {
                // The typed action is wrapped in a cast to TTreeItem, so updaters for different
                // item types can share one list.
                _updateQueue.Add(new TreeItemUpdater(item, updateItemBase => updateAction((TTreeItem)updateItemBase)));
            }
        }

        /// <summary>
        /// Each tick is armed for one run only and re-armed after the work ends, so runs never
        /// overlap even when a submission takes longer than the interval. Failures are logged and
        /// the schedule continues.
        /// </summary>
        private void UpdateTimerCallback(object state)
        {
            try
            {
                ApplyQueuedUpdates();
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to apply queued update for tree items", ex);
            }

            //recurring timeout
            _updateTimer.Change(_updateInterval, Timeout.InfiniteTimeSpan);
        }

        private void ApplyQueuedUpdates()
        {
            BatchFolderUpdate batchUpdate;
            // The lock is held only while the queue is drained into a batch. Submission happens
            // outside it, so QueueUpdate callers are not blocked while it runs.
            lock (_updateQueue)
            {
                if (!_updateQueue.Any())
                {
                    // If nothing is queued, no batch is built or submitted.
                    return;
                }

                batchUpdate = InitializeUpdate();
                foreach (var queuedUpdate in _updateQueue)
                {
                    batchUpdate.UpdateItem(queuedUpdate.TreeItem, queuedUpdate.UpdateAction);
                }

                _updateQueue.Clear();
            }

            // The batch is submitted as a background operation and waited on synchronously. Any
            // exception goes to UpdateTimerCallback to be logged. The queue was already cleared,
            // so the actions of a failed batch are not retried.
            SubmitChanges(batchUpdate, true).GetAwaiter().GetResult();
        }
    }
}
