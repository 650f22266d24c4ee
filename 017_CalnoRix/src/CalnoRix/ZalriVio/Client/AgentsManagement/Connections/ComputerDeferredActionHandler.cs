/*
 * Delays clean-up actions per computer and connection type, letting each one run after a wait
 * unless it is cancelled or forced early. PostponeCleanUpAction registers a TaskCompletionSource
 * under a key and starts an async wait that races a timer against that source's task.
 * CancelCleanUpAction cancels the source so the action is skipped, while FinalizeAllActions and
 * folder-tree updates complete it so the action runs at once. The shared dictionary of pending
 * sources is the only link between callers and the waiting tasks, and each wait removes its key
 * when it ends.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public class ComputerDeferredActionHandler : IComputerDeferredActionHandler
    {
        #region Fields

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("ComputerDeferredActionHandler");
        private readonly IComputersComponent computersComponent;
        /// <summary>
        /// Keys are ActionKey structs compared by default struct value equality, so the same
        /// upper-cased name, connection type and action string find the same entry.
        /// </summary>
        private readonly ConcurrentDictionary<ActionKey, TaskCompletionSource<bool>> actions = new ConcurrentDictionary<ActionKey, TaskCompletionSource<bool>>();

        #endregion

        #region Constructors

        public ComputerDeferredActionHandler(ITreeItemUpdateDispatcher treeItemUpdateDispatcher, IComputersComponent computersComponent)
        {
            if (treeItemUpdateDispatcher == null)
            {
                throw new ArgumentNullException(nameof(treeItemUpdateDispatcher));
            }

            this.computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));

            // The dispatcher is not stored and is used only to subscribe; later folder-tree events
            // force matching actions through OnFolderTreeUpdated.
            treeItemUpdateDispatcher.FolderTreeUpdated += OnFolderTreeUpdated;
        }

        #endregion

        #region IComputerDeferredActionHandler implementation

        public bool CancelCleanUpAction(string dnsName, ConnectionType connectionType)
        {
            var key = CreateKey(dnsName, connectionType);
            logger.Debug($"Cancel action {key}");

            if (actions.TryGetValue(key, out var taskCompletionSource))
            {
                // Returns true only if the source was still pending; the waiting task then sees a
                // cancellation and skips the action.
                return taskCompletionSource.TrySetCanceled();
            }

            return false;
        }

        public void FinalizeAllActions()
        {
            logger.Debug("FinalizeAllActions");

            foreach (var taskCompletionSource in actions.Values.ToList())
            {
                taskCompletionSource.SetResult(true);
            }
        }

        public void PostponeCleanUpAction(string dnsName, ConnectionType connectionType, Action action, TimeSpan postponeTime)
        {
            var key = CreateKey(dnsName, connectionType);
            var taskCompletionSource = new TaskCompletionSource<bool>();
            actions.TryAdd(key, taskCompletionSource);
            // A computer that cannot be found gets zero delay, so a 30-second postponement for an
            // unknown name runs the action almost at once.
            if (computersComponent.TryGetComputerByName(dnsName) == null)
            {
                postponeTime = TimeSpan.Zero;
            }
            // The returned task is not awaited, so the caller returns while the wait continues in
            // the background.
            DoPostponedCleanUpAction(key, action, postponeTime, taskCompletionSource.Task);
        }

        #endregion

        #region Private implementation

        private async Task DoPostponedCleanUpAction(ActionKey key, Action action, TimeSpan postponeTime, Task forceTask)
        {
            logger.Debug($"Postpone action {key} for {postponeTime}.");
            try
            {
                var result = await Task.WhenAny(Task.Delay(postponeTime), forceTask);
                if (result == forceTask)
                {
                    // Awaiting the finished force task rethrows a cancellation as
                    // TaskCanceledException, which is how a cancel is told apart from a force.
                    await forceTask;
                    logger.Debug($"Action {key} has forced");
                }
            }
            catch (TaskCanceledException)
            {
                logger.Debug($"Action {key} has been canceled");
                return;
            }
            finally
            {
                // This runs on every path, including the return after a cancel, so a finished wait
                // leaves no entry behind.
                actions.TryRemove(key, out _);
            }
            try
            {
                logger.Debug($"Action {key} starts.");
                // Exceptions from the action are only logged, so a failing clean-up never reaches
                // the caller.
                action();
                logger.Debug($"Action {key} finish.");
            }
            catch (Exception e)
            {
                logger.Error($"Action {key} has failed", e);
            }
        }

        private static ActionKey CreateKey(string dnsName, ConnectionType connectionType)
        {
            // Upper-casing makes lookups case-insensitive: pc01 and PC01 give the same key,
            // printed as PC01:<connectionType>:CleanUpAction.
            return new ActionKey(dnsName.ToUpper(), connectionType, "CleanUpAction");
        }

        private void OnFolderTreeUpdated(object sender, FolderTreeUpdatedEventArgs eventArgs)
        {
            // Only computers whose OutboundReady turned false, plus removed items that are
            // computer tree items, force their pending actions, matched to keys by sFQDN ignoring
            // case.
            foreach (var computerTreeItem in eventArgs.ComputersWithOutboundReadyChanges.Where(item => !item.OutboundReady).Concat(eventArgs.RemovedItems.OfType<cuComputerTreeItem>()))
            {
                foreach (var key in actions.Keys.Where(key => string.Equals(key.DnsName, computerTreeItem.sFQDN, StringComparison.OrdinalIgnoreCase)))
                {
                    if (actions.TryGetValue(key, out var taskCompletionSource))
                    {
                        logger.Debug($"Force Action {key}");
                        taskCompletionSource.SetResult(true);
                    }
                }
            }
        }

        #endregion

        #region Nested type: ActionKey

        /// <summary>
        /// ToString is used only in log messages; equality comes from the default struct comparison
        /// of all three fields.
        /// </summary>
        private struct ActionKey
        {
            #region Fields

            private readonly string dnsName;
            private readonly ConnectionType connectionType;
            private readonly string action;

            #endregion

            #region Constructors

            public ActionKey(string dnsName, ConnectionType connectionType, string action)
            {
                this.dnsName = dnsName;
                this.connectionType = connectionType;
                this.action = action;
            }

            #endregion

            #region Properties

            public string DnsName => dnsName;

            #endregion

            #region Object overrides

            public override string ToString()
            {
                return $"{DnsName}:{connectionType}:{action}";
            }

            #endregion
        }

        #endregion
    }
}
