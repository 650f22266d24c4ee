/*
 * Folder tree contract that raises preset and tree update events and submits a batched folder
 * update asynchronously; every submit parameter is required.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IFolderTreeComponent
    {
        event EventHandler<PresetsUpdatedEventArgs> PresetsUpdated;
        event EventHandler<FolderTreeUpdatedEventArgs> FolderTreeUpdated;

        Task SubmitChanges(BatchFolderUpdate update, bool backgroundOperation, AsyncCallback callback, bool syncMode);
    }
}
