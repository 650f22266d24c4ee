/*
 * Declares a dispatcher for tree item changes that is switched on and off with Activate and
 * Deactivate. It builds batch folder updates with or without a starting item, submits them
 * asynchronously, and queues per-item actions, while preset and folder tree changes are raised as
 * events.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents.Events;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface ITreeItemUpdateDispatcher
    {
        event EventHandler<PresetsUpdatedEventArgs> PresetsUpdated;
        event EventHandler<FolderTreeUpdatedEventArgs> FolderTreeUpdated;

        void Activate();
        void Deactivate();

        BatchFolderUpdate InitializeUpdate();
        BatchFolderUpdate InitializeUpdate<TTreeItem>(TTreeItem item);

        Task SubmitChanges(BatchFolderUpdate update, bool backgroundOperation = false, AsyncCallback callback = null, bool syncMode = false);

        /// <summary>
        /// The action receives the item as its own TTreeItem type, so callers need no cast back
        /// from cuTreeItem.
        /// </summary>
        void QueueUpdate<TTreeItem>(TTreeItem item, Action<TTreeItem> updateAction) where TTreeItem : cuTreeItem;
    }
}
